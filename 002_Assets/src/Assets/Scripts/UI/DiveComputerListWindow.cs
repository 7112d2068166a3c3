using DiveLogModels;
using Neptune.BLEDiveComputer;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Declares no members and holds no state.
    /// </summary>
    class DiveComputerListWindow 
    {
    }
}
