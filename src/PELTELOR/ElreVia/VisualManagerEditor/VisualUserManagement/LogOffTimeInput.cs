/*
 * Input control for a log-off time, made of a text box for the number and a drop-down list for the
 * unit. The constructor fills both from the given values, and Time and Unit read the current
 * entries back. Combo index 0 means minutes, 1 means seconds and 2 means milliseconds. This
 * mapping depends on the order in which the three resource items are added in InitializeComponent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
	public class LogOffTimeInput : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox _timeValue;
		private System.Windows.Forms.ComboBox _timeUnit;
		private int _iTime;
		private TimeUnit _eTimeUnit;
		
		public LogOffTimeInput(int iTime, TimeUnit eTimeUnit)
		{
			_iTime = iTime;
			// Kept as the fallback that Unit returns when no combo entry is selected.
			_eTimeUnit = eTimeUnit;
			
			InitializeComponent();
			
			_timeValue.Text = iTime.ToString();

			// Any unit other than Minutes or Milliseconds, Seconds included, selects index 1.
			if(eTimeUnit == TimeUnit.Minutes) //0 = minutes, 1 = seconds, 2 = milliseconds
				_timeUnit.SelectedIndex = 0;
			else if(eTimeUnit == TimeUnit.Milliseconds)
				_timeUnit.SelectedIndex = 2;
			else
				_timeUnit.SelectedIndex = 1;
		}//LogOffTimeInput

		/// <summary>
		/// Convert.ToInt32 throws FormatException for text such as "" or "12a", and
		/// OverflowException for values beyond the int range.
		/// </summary>
		public int Time() {
			return Convert.ToInt32(_timeValue.Text);
		}//Time
		
		public TimeUnit Unit() {
			// If SelectedIndex is -1, none of the branches matches and the constructor's unit is
			// returned unchanged.
			TimeUnit timeUnit = _eTimeUnit;
			if(_timeUnit.SelectedIndex == 0)
				timeUnit = TimeUnit.Minutes;
			else if(_timeUnit.SelectedIndex == 2)
				timeUnit = TimeUnit.Milliseconds;
			else if(_timeUnit.SelectedIndex == 1)
				timeUnit = TimeUnit.Seconds;
			
			return timeUnit;
		}//Unit

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region HMI-Designer-generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogOffTimeInput));
			this._timeValue = new System.Windows.Forms.TextBox();
			this._timeUnit = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// _timeValue
			// 
			resources.ApplyResources(this._timeValue, "_timeValue");
			this._timeValue.Name = "_timeValue";
			// 
			// _timeUnit
			// 
			resources.ApplyResources(this._timeUnit, "_timeUnit");
			this._timeUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._timeUnit.FormattingEnabled = true;
			this._timeUnit.Items.AddRange(new object[] {
									resources.GetString("_timeUnit.Items"),
									resources.GetString("_timeUnit.Items1"),
									resources.GetString("_timeUnit.Items2")});
			this._timeUnit.Name = "_timeUnit";
			// 
			// LogOffTimeInput
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._timeUnit);
			this.Controls.Add(this._timeValue);
			this.Name = "LogOffTimeInput";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
