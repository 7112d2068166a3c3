/*
 * Request body carrying a list of dive IDs plus a single userID string.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Communication.Cloud.JSON
{
    public class GetDiveLogsByIDsRequest
    {
        public List<string> diveIDs { get; set; }
        public string userID { get; set; }
    }

}
