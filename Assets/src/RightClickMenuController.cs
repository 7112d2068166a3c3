/*
 * Unity component holding a Dropdown menu, its RectTransform, and private flags for whether the
 * menu shows and whether right-click is enabled.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using I2.Loc;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class RightClickMenuController : MonoBehaviour
{
    bool showingRightClickMenu;
    bool enableRightClick;
    public Dropdown rightClickMenu;
    public RectTransform RightClickMenuRectTransform;
    
    void OnRightClick(List<long> uids)
    {
    }
}
