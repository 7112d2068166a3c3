/*
 * Declares an empty internal class with no members or behaviour.
 */
using DiveLogModels;
using UnityEngine;

namespace Assets.Scripts.UI
{
    class DiveComputerListWindow 
    {
    }
}
