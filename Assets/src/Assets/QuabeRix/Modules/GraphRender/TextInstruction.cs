/*
 * One text-drawing request. ScreenPoint is a System.Numerics vector, not a UnityEngine one,
 * despite the Unity using.
 */
using System.Numerics;
using UnityEngine;

namespace Assets.QuabeRix.Modules.GraphRender
{
  public struct TextInstruction
  {
    public string Text;
    public Color Color;
    public TextAnchor Alignment;
    public int FontSize;
    public int FontWeight;
    public System.Numerics.Vector2 ScreenPoint;
    public float Rotation;
  }


}
