/*
 * Builds the column list for an SQL SELECT: the field names joined with commas, or * when there
 * are none.
 */
using System.Linq;

namespace quaritor.Neptune.Stores.Database.SQLLite
{
    public class FieldQuery
    {
        public FieldQuery(params string[] fields)
        {
            Fields = fields;
        }
        
        public string[] Fields { get; set; }
        
        public string GetSelect() => GetSelectFields(Fields);

        public static string GetSelectFields(string[] fields)
        {
            string selects = "";
            // Both null and an empty array give *; FieldQuery("id", "name").GetSelect() returns
            // id,name.
            if (fields != null && fields.Count() > 0)
            {
                selects = string.Join(",", fields);;
            }
            else
            {
                selects = "*";
            }
            return selects;
        }
    }
}
