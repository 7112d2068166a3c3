/*
 * Result a user-input panel reports: the field, its text, and an action code.
 */
namespace Assets.Scripts.UI.DiveDetails
{
  public struct InputFieldUserResult
  {
    public InputFieldData FieldData;
    public string Value;
    public int UserAction;

    /// <summary>
    /// UserAction codes: 0 means cancel and 1 means submit. A receiver checks the code, because the
    /// text is filled in either way.
    /// </summary>
    public static int ACTION_CANCEL = 0;
    public static int ACTION_SUBMIT = 1;
  }
}
