/*
 * Declares an empty internal class; it holds no state or logic.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    class FontController
    {
    }
}
