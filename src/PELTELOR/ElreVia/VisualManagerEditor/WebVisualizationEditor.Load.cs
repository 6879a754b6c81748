/*
 * Fills the web visualization editor's controls from the stored view settings, and copies
 * login-visualization error texts into a global text list. Each newer versioned settings interface
 * adds controls. When an interface is absent, its controls are hidden or set to false or empty.
 * Enabling of the dependent fields is derived from the radio buttons and login fields only after
 * they are set.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    public partial class WebVisualizationEditor
    {
        /// <summary>
        /// Fills the controls from the web visualization's view settings. Runs while
        /// m_bDuringReload is set, so the control handlers store nothing.
        /// </summary>
        private void LoadWebVisualizationObject()
        {
            IWebVisualizationViewSettings settings = ViewSettingsToRead;

            m_tbStartVisu.Text = settings.StartVisu;
            m_tbHtmFileName.Text = settings.HtmFileName;
            m_tbUpdateRate.Text = settings.UpdateRate.ToString();
            m_tbCommBufferSize.Text = settings.CommBufferSize.ToString();
            m_tbClientWidth.Text = settings.ClientSize.Width.ToString();
            m_tbClientHeight.Text = settings.ClientSize.Height.ToString();

            IWebVisualizationViewSettings4 settings4 = settings as IWebVisualizationViewSettings4;
            if (settings4 != null)
            {
                // Without version 4 settings only BestFit decides: true checks anisotropic, false
                // checks fixed, and isotropic is never chosen.
                SetScalingTypeRadioButtonsState(settings4);
            }
            else
            {
                m_rbFixed.Checked = !settings.BestFit;
                m_rbAnisotropic.Checked = settings.BestFit;
            }
            // This runs after the radio buttons are set. Best-fit fields are enabled for any mode
            // but fixed; isotropic fields only for isotropic.
            EnableBestFitFields(!m_rbFixed.Checked);
            EnableIsotropicFields(m_rbIsotropic.Checked);

            ICommonVisualizationClientViewSettings2 settings2 = settings as ICommonVisualizationClientViewSettings2;
            m_cbAntiAliasing.Visible = settings2 != null;
            m_cbAntiAliasing.Checked = settings2 != null && settings2.AntiAliasing;

            // Index 0 is PC input, index 1 tablet input; the handler maps them back.
            IWebVisualizationViewSettings3 settings3 = settings as IWebVisualizationViewSettings3;
            if (settings3 != null)
                m_cbWebClientType.SelectedIndex = settings3.ClientOperationType == eDefaultInputSetting.TablettInput ? 1 : 0;

            ICommonVisualizationClientViewSettings5 clientSettings5 = settings as ICommonVisualizationClientViewSettings5;
            // Visibility is not changed here; without the interface the box is only unchecked.
            m_cbUseScalingOptionsForDialogs.Checked = clientSettings5 != null && clientSettings5.UseScalingOptionsForDialogs;

            IWebVisualizationViewSettings5 settings5 = settings as IWebVisualizationViewSettings5;
            m_cbMainStartHtm.Visible = settings5 != null;
            m_cbMainStartHtm.Checked = settings5 != null && settings5.MainStartHtm;

            IWebVisualizationViewSettings6 settings6 = settings as IWebVisualizationViewSettings6;
            m_cbHandleTouchEvents.Visible = settings6 != null;
            m_cbHandleTouchEvents.Checked = settings6 != null && settings6.HandleTouchEvents;

            IWebVisualizationViewSettings7 settings7 = settings as IWebVisualizationViewSettings7;
            m_cbFillBackground.Checked = settings7 != null && settings7.FillBackground;
            m_tbLoginVisu.Text = settings7 != null ? settings7.LoginVisu : string.Empty;
            // This is called after both login fields are loaded, so their enabling follows the
            // stored values.
            EnableLoginVisuFields();

            IWebVisualizationViewSettings8 settings8 = settings as IWebVisualizationViewSettings8;
            // The whole language group is hidden when the version 8 settings are missing.
            m_gbLanguageOptions.Visible = settings8 != null;
            m_cbUseBrowserLanguage.Checked = settings8 != null && settings8.UseBrowserLanguage;

            // Created once per handle and disposed in OnHandleDestroyed.
            if (m_taskAdjuster == null)
                m_taskAdjuster = new VisuTaskAdjuster(m_metaObject.ProjectHandle, m_metaObject.ObjectGuid, m_tbUpdateRate, m_llAdjustVisuTask);

            // The size labels are updated last, after sizes and scaling are in place.
            UpdateDisplaySizeLabels();
        }

        /// <summary>
        /// Puts the error texts of a login visualization into the project's global text list when
        /// one of them is missing there.
        /// </summary>
        private void AddErrorTextsInGlobaltextlist()
        {
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(m_nProjectHandle))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(m_nProjectHandle, guid);
                // Object types are checked on the stub first, so only global text lists are loaded
                // in full.
                if (!typeof(IGlobalTextListObject2).IsAssignableFrom(stub.ObjectType))
                    continue;

                IGlobalTextListObject2 tl = (IGlobalTextListObject2)APEnvironment.ObjectMgr.GetObjectToRead(m_nProjectHandle, guid).Object;
                // Only when this check returns true is a modifiable copy fetched, changed and
                // stored with SetObject.
                if (CheckIfErrorTextsInGlobaltextlist(tl))
                {
                    IMetaObject textList = APEnvironment.ObjectMgr.GetObjectToModify(m_nProjectHandle, guid);
                    AddErrorTextsInGlobaltextlist((IGlobalTextListObject2)textList.Object);
                    APEnvironment.ObjectMgr.SetObject(textList, true, null);
                }
                // The loop ends at the first global text list found, whether or not texts were
                // added, so at most one list is ever changed.
                return;
            }
        }
    }
}
