/*
 * sqlite-net row holding DbVersion and Updated integers under an auto-increment Id.
 */
using SQLite;

namespace Assets.Scripts.Persistence.LocalCache.Schema
{
  public class SWC_TableVersion
  {
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public int DbVersion { get; set; }
    public int Updated { get; set; }
  }
}
