using DiveLogModels;
using System.Collections.Generic;
using UnityEngine;
using Assets.QuabeRix.Modules.OEMs.Albevia.User;
using Assets.Scripts.DiveLogs;
using Castle.Core.Internal;
using CoreParserUtilities;

namespace Assets.QuabeRix.Modules.OEMs.Albevia.UI
{
  class HideIfNotAlbevia : MonoBehaviour
  {
    /// <summary>
    /// Visible only when permission is granted and at least one non-null log is an Albevia dive. An
    /// empty or null list hides it.
    /// </summary>
    public void UpdateDisplayState(List<DiveLog> diveLogs, bool albeviaPermissionsGranted)
    {
      if (diveLogs.IsNullOrEmpty() || !albeviaPermissionsGranted)
      {
        ToggleVisibility(false);
        return;
      }
    
      for(int i = 0; i < diveLogs.Count; i++)
      {
        if (diveLogs[i] != null && DiveLogModeUtils.IsAlbeviaDive(diveLogs[i]))
        {
          ToggleVisibility(true);
          return;
        }
      }
      ToggleVisibility(false);
    }

    private void ToggleVisibility(bool toOn)
    {
      gameObject.SetActive(toOn);
    }
  }
}
