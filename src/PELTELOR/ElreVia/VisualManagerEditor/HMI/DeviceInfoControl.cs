using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using System.Diagnostics;
using System.Resources;

namespace PELTELOR.ElreVia.VisualManagerEditor.HMI
{
  /// <summary>
  /// Displays the icon, the bitmap and the information of a device.
  /// </summary>
  public class DeviceInfoControl : UserControl
  {
    /// <summary>
    /// Generated member.
    /// </summary>
    private global::System.ComponentModel.IContainer components;

    /// <summary>
    /// Shows the formatted device information.
    /// </summary>
    protected RichTextBox _richTextBox;

    /// <summary>
    /// Shows the device's icon.
    /// </summary>
    protected PictureBox _iconPictureBox;

    /// <summary>
    /// Shows the device's bitmap.
    /// </summary>
    protected PictureBox _imagePictureBox;

    /// <summary>
    /// Constructor.
    /// </summary>
    public DeviceInfoControl()
    {
      InitializeComponent();
      // Starting with null hides both pictures and shows the centred placeholder text until a
      // device is set.
      this.SetDeviceToDisplay(null, false);
    }

    /// <summary>
    /// Gets the default icon that is shown if the device zip archive file contains no icon.
    /// </summary>
    private static Icon DeviceIcon
    {
      get
      {
        // Load default icon from embeded resource
        return APEnvironment.Engine.ResourceManager.GetIcon(typeof(DeviceInfoControl), "PELTELOR.ElreVia.VisualManagerEditor.Resources.DeviceIconLarge.ico");
      }
    } 

    /// <summary>
    /// Shows the properties of the desired device in the control.
    /// </summary>
    /// <param name="devDesc">Description of the desired device. Can be <c>null</c>.</param>
    /// <param name="bVendorSpecific">If <c>false</c> it will display the device categories.
    /// If <c>true</c> it will display the device families.</param>
    public void SetDeviceToDisplay(IDeviceDescription devDesc, bool bVendorSpecific)
    {
      // Is there a device description?
      if (devDesc != null)
      {
        // There is infos to display
        this._iconPictureBox.Visible = true;

        // Set device icon
        Icon oIcon = devDesc.DeviceInfo.Icon;
        if (oIcon != null)
        {
          // The icon is converted because the picture box shows an Image, not an Icon.
          this._iconPictureBox.Image = oIcon.ToBitmap();
        }
        else
        { // if the device description has no icon use a default one
          this._iconPictureBox.Image = Bitmap.FromHicon(DeviceIcon.Handle);
        }

        // The device bitmap will be too big for the control
        this._imagePictureBox.Visible = true;
        // Set device bitmap
        Image oImage = devDesc.DeviceInfo.Image;
        if (oImage == null)
        {
          // A default bitmap is substituted so the size comparison below always has an image to
          // measure.
          oImage = APEnvironment.Engine.ResourceManager.GetBitmap(this.GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.DefaultDeviceBitmap.bmp");
        }
        this._imagePictureBox.Image = oImage;
        // An image as large as or larger than the box in either dimension is zoomed to fit; a
        // smaller one is centred at its own size. For example, in a 128x128 box a 200x150 image is
        // zoomed and a 64x64 image is centred.
        if (oImage.Height >= this._imagePictureBox.Size.Height || oImage.Width >= this._imagePictureBox.Size.Width)
        { 
          this._imagePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
        }
        else
        {
          this._imagePictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
        }

        // Set device information
        this._richTextBox.Clear();
        // Alignment has to be set back to left because the empty-state branch leaves it centred.
        this._richTextBox.SelectionAlignment = HorizontalAlignment.Left;
        IDeviceIdentification deviceIdentification = devDesc.DeviceIdentification;
        IDeviceInfo deviceInfo = devDesc.DeviceInfo;
        // Each line is written as a bold caption followed by its value, in the order listed here.
        this.AddRichText(this._richTextBox, Strings.DeviceInformationName, deviceInfo.Name);
        this.AddRichText(this._richTextBox, Strings.DeviceInformationVendor, deviceInfo.Vendor);
        this.AddRichText(this._richTextBox, Strings.DeviceInformationGroups, GetGroupsString(devDesc, bVendorSpecific));
        this.AddRichText(this._richTextBox, Strings.DeviceInformationVersion, deviceIdentification.Version);
        this.AddRichText(this._richTextBox, Strings.DeviceInformationModelNumber, deviceInfo.OrderNumber);
        this.AddRichText(this._richTextBox, Strings.DeviceInformationDescription, deviceInfo.Description);
      }
      else
      {
        // There are no infos to show, so images nor arching information need to be visible.
        this._iconPictureBox.Visible = false;
        this._imagePictureBox.Visible = false;

        // Write something informative for the user.
        this._richTextBox.Clear();
        // Centred italic text marks the empty state; writing through SelectedText applies the
        // alignment and font only to this text.
        this._richTextBox.SelectionAlignment = HorizontalAlignment.Center;
        // The text box keeps a reference to the font it is given, so the font is not disposed.
        Font fontItalic = new Font(base.Font, FontStyle.Italic);
        {
          this._richTextBox.SelectionFont = fontItalic;
          this._richTextBox.SelectedText = Strings.DeviceInformationNothingSelected;
        }
      }
    }

    /// <summary>
    /// Creates a string from the device's groups(=device families OR device categories).
    /// </summary>
    /// <param name="deviceDescription">Description of the desired device.</param>
    /// <param name="bVendorSpecific">If <c>false</c> it will display the device categories.
    /// If <c>true</c> it will display the device families.</param>
    /// <returns>The string created or an empty string.</returns>
    private static string GetGroupsString(IDeviceDescription deviceDescription, bool bVendorSpecific)
    {
      // Callers pass a non-null description; only SetDeviceToDisplay calls this, after its null
      // check.
      Debug.Assert(deviceDescription != null, "deviceDescription != null");
      StringBuilder stringBuilder = new StringBuilder();
      bool bFirst = true;
      // True lists device families by name, false lists device categories by number lookup.
      if (bVendorSpecific == true)
      {
        string[] saDeviceFamilies = deviceDescription.DeviceInfo.Families;
        if (saDeviceFamilies != null)
        {
          foreach (string stDeviceFamily in saDeviceFamilies)
          {
            // A separator is only written once at least one name has been appended, so no comma
            // leads the text.
            if (bFirst == false)
              stringBuilder.Append(", ");
            // A group that cannot be resolved, by exception or by a null result, is skipped
            // instead of aborting the whole panel.
            try
            {
              IDeviceFamily deviceFamily = APEnvironment.DeviceRepository.GetDeviceFamily(stDeviceFamily);
              if (deviceFamily != null)
              {
                stringBuilder.Append(deviceFamily.Name);
                bFirst = false;
              }
            }
            catch
            { }
          }
        }
      }
      else
      {
        // Categories are integers and are resolved to names through the device repository.
        int[] iaDeviceCategories = deviceDescription.DeviceInfo.Categories;
        if (iaDeviceCategories != null)
        {
          foreach (int iDeviceCategory in iaDeviceCategories)
          {
            if (bFirst == false)
              stringBuilder.Append(", ");
            try
            {
              IDeviceCategory deviceCategory = APEnvironment.DeviceRepository.GetDeviceCategory(iDeviceCategory);
              if (deviceCategory != null)
              {
                stringBuilder.Append(deviceCategory.Name);
                bFirst = false;
              }
            }
            catch
            { }
          }
        }
      }
      // Trim removes spaces and commas at both ends only, so a separator left after an unresolved
      // last group disappears; for example "A, " becomes "A".
      return stringBuilder.ToString().Trim(new char[] { ' ', ',' });
    }

    /// <summary>
    /// Formats and adds a rich text.
    /// </summary>
    /// <param name="textBox">The textBox.</param>
    /// <param name="stCaption">The part to show bold.</param>
    /// <param name="stValue">The part to show normal.</param>
    private void AddRichText(RichTextBox textBox, string stCaption, string stValue)
    {
      // The bold font is only needed for the caption; the value is written in the control's normal
      // font.
      Font boldFont = new Font(base.Font, FontStyle.Bold);
      {
        textBox.SelectionFont = boldFont;
        textBox.SelectedText = stCaption + " ";

        textBox.SelectionFont = base.Font;
        // Each pair ends with a newline, so the next caption starts on its own line.
        textBox.SelectedText = stValue + "\n";
      }
    }

    /// <summary>
    /// Releases all resources used by this <see cref="DeviceInfoControl"/>.
    /// </summary>
    /// <remarks>Don't need to know.</remarks>
    /// <param name="disposing"><c>True</c> if the user controls wants to be disposed and <c>false</c> otherwise.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Code generated by Windows Forms Designer

    /// <summary>
    /// Initializes the control.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceInfoControl));
      this._richTextBox = new System.Windows.Forms.RichTextBox();
      this._iconPictureBox = new System.Windows.Forms.PictureBox();
      this._imagePictureBox = new System.Windows.Forms.PictureBox();
      ((System.ComponentModel.ISupportInitialize)(this._iconPictureBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._imagePictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // _richTextBox
      // 
      resources.ApplyResources(this._richTextBox, "_richTextBox");
      this._richTextBox.BackColor = System.Drawing.SystemColors.Control;
      this._richTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this._richTextBox.Name = "_richTextBox";
      this._richTextBox.ReadOnly = true;
      // 
      // _iconPictureBox
      // 
      resources.ApplyResources(this._iconPictureBox, "_iconPictureBox");
      this._iconPictureBox.Name = "_iconPictureBox";
      this._iconPictureBox.TabStop = false;
      // 
      // _imagePictureBox
      // 
      resources.ApplyResources(this._imagePictureBox, "_imagePictureBox");
      this._imagePictureBox.Name = "_imagePictureBox";
      this._imagePictureBox.TabStop = false;
      // 
      // DeviceInfoControl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this._richTextBox);
      this.Controls.Add(this._iconPictureBox);
      this.Controls.Add(this._imagePictureBox);
      this.Name = "DeviceInfoControl";
      ((System.ComponentModel.ISupportInitialize)(this._iconPictureBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._imagePictureBox)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
