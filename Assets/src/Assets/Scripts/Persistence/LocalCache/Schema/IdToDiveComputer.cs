/*
 * sqlite-net row linking a serial number key to a version and a connection id.
 */
namespace Assets.Scripts.Persistence.LocalCache.Schema
{
  public class IdToDiveComputer
  {
    [SQLite.PrimaryKey, SQLite.Unique]
    public long SerialNumber { get; set; }
    public long Version { get; set; }
    public string DiveComputerConnectionId { get; set; }
  }
}
