/*
 * Describes how a synced type maps to an online table and collects these descriptions keyed by
 * each type's simple name.
 */
using System;
using System.Collections.Generic;

namespace quaritor.Neptune.Integrations.Sync
{
	public class TableMapInfo
	{
		public Type   Type;
		public string TableName;
		public string PrimaryKey;
		public string SortKey;

		public static TableMapInfo From<T>( string tableName, string primaryKey )
		{
			// SortKey comes from SyncId for T.
			return new TableMapInfo
			       {
				       Type       = typeof(T),
				       TableName  = tableName,
				       PrimaryKey = primaryKey,
				       SortKey    = SyncId.GetSyncIdName<T>()
			       };
		}
	}

	public class TableOnlineNameMap : Dictionary<string, TableMapInfo>
	{
		public TableOnlineNameMap( params TableMapInfo[] mappings )

		{
			// Add throws when two mappings share a type name, even if they come from different
			// namespaces.
			foreach ( TableMapInfo mapping in mappings )
				Add( mapping.Type.Name, mapping );
		}
	}
}
