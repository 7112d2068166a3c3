/*
 * Declares an empty public class in the PNF namespace with no members.
 */
namespace Assets.Scripts.FileFormats.Import.DiveLogParser.PNF
{
  public class CommonParser
  {
  }
}
