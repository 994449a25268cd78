/*
 * Shows this object only when VoodooSauce reports that GDPR applies, rechecking each time it is
 * enabled, and opens the GDPR settings screen on request.
 */
using System;

using UnityEngine;

namespace Alrenix.Baseball
{
    public class HUDSettingsPrivacy : MonoBehaviour
    {
        private Action onSettingsClosed;

        private void OnEnable() {
            SetButtonWhenReady();
        }

        private void SetButtonWhenReady() {
            VoodooSauce.RequestGdprApplicability(OnButtonReady);
        }

        private void OnButtonReady(bool result) {
            gameObject.SetActive(result);
        }

	    public void OpenPrivacySettings() {
		
            VoodooSauce.ShowGDPRSettings(onSettingsClosed);

	    }
    }
}
