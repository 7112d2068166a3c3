/*
 * Reads and updates a per-user sync status record over AppSync. Each public method builds GraphQL
 * text through UserStatusModel, wraps it as a {"query": ...} JSON body and sends it with
 * AppSyncService.InvokeUserAuth. The reply callback copies the named result into a ResponseDto. On
 * failure it fills message, status and error from the exception and then, if present, from the
 * first server error. Every reply is broadcast on the static onUserStatusUpdate before the
 * caller's own callback runs. Status codes follow one pattern: 600x when reading data threw and
 * 610x when the server sent errors, with the last digit naming the operation (1 get, 2 time
 * update, 4 display name).
 */
using Assets.Scripts.Communication.Cloud;
using Newtonsoft.Json;
using CalraTo;
using RalbeVia;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Sync
{
    public class AppSyncServiceSync
    {
        /// <summary>
        /// Static and shared by all callers; it receives every reply from the three methods below,
        /// ahead of each method's own callback.
        /// </summary>
        public static Action<ResponseDto<UserStatusModel>> onUserStatusUpdate;

        /// <summary>
        /// The field name matches the mutation's result key, so Json.NET maps
        /// data.updateUserSyncStatus into it. UpdateDisplayName reuses this class because it sends
        /// the same mutation.
        /// </summary>
        private class DataResponseUserSyncStatusFromTimeUpdate
        {
            public UserStatusModel updateUserSyncStatus;
        }

        /// <summary>
        /// Writes the device, timestamp and online log count for the user; fields left null on the
        /// model are left out of the mutation text.
        /// </summary>
        public static void AppSyncLastTimeUpdate(string identityId, string deviceId, ServiceCredentials credentials, DateTime lastDateTime, int totalStoredLogCount, Action<UserStatusModel> resultLastTimeUpdate)
        {
            var status = new UserStatusModel
            {
                id = identityId,
                DeviceId = deviceId,
                LastModifiedDateTime = lastDateTime,
                StoredOnlineDiveLogs = totalStoredLogCount
            };

            var gqlMutation = status.ToGraphQLMutation();

            var payload = new { query = gqlMutation };

            var payloadJson = JsonConvert.SerializeObject(payload);

            AppSyncService.InvokeUserAuth<DataResponseUserSyncStatusFromTimeUpdate>(payloadJson, credentials, response =>
            {
                var dto = new ResponseDto<UserStatusModel>();
                // Throws only when response.data is null. If data is present but its field is
                // null, dto.data ends up null with no error set.
                try
                {
                    dto.data = response.data.updateUserSyncStatus;
                }
                catch (Exception ex)
                {
                    dto.message = ex.ToString();
                    dto.status = 6002;
                    dto.error = new ResponseDto<UserStatusModel>.ErrorResponse
                    {
                        stack = "",
                        message = ex.ToString()
                    };

                    // A server error replaces the exception details, so callers see the server's
                    // message and its path in place of the exception text.
                    if (response.errors.Length > 0)
                    {
                        var errors = response.errors[0];
                        dto.message = errors.message;
                        dto.status = 6102;
                        dto.error = new ResponseDto<UserStatusModel>.ErrorResponse
                        {
                            stack = errors.path,
                            message = errors.message
                        };
                    }
                }

                onUserStatusUpdate?.Invoke(dto);

                // Passes the parsed data, which is null when the call failed.
                resultLastTimeUpdate.Invoke(dto.data);
            });
        }

        /// <summary>
        /// The field name matches the query's result key getUserSyncStatus.
        /// </summary>
        private class DataResponseUserSyncStatusFromGetStatus
        {
            public UserStatusModel getUserSyncStatus;
        }

        /// <summary>
        /// Returns without calling statusCallback when identityId is null or empty, so the caller
        /// then gets no reply at all.
        /// </summary>
        public static void AppSyncGetStatus(string identityId, ServiceCredentials credentials, Action<ResponseDto<UserStatusModel>> statusCallback)
        {
            if (string.IsNullOrEmpty(identityId))
            {
                Debug.Log("GetAppSyncStatus: _currentProfile.IdentityId is null or empty");
                return;
            }

            var query = UserStatusModel.GraphQLQuery(identityId);

            var payload = new { query = query };

            var payloadJson = JsonConvert.SerializeObject(payload);

            AppSyncService.InvokeUserAuth<DataResponseUserSyncStatusFromGetStatus>(payloadJson, credentials, response =>
            {
                // data starts as an empty model. When response.data is null the assignment below
                // never completes, so on failure this callback gets that empty model, while the
                // other two methods pass null.
                var dto = new ResponseDto<UserStatusModel>()
                {
                    data = new UserStatusModel()
                };
                Debug.Log("AppSyncGetStatus response\n" + response.ToJson(Formatting.Indented));
                try
                {
                    dto.data = response.data.getUserSyncStatus;

                }
                catch (Exception ex)
                {
                    dto.message = ex.ToString();
                    dto.status = 6001;
                    dto.error = new ResponseDto<UserStatusModel>.ErrorResponse
                    {
                        stack = "",
                        message = ex.ToString()
                    };

                    if (response.errors.Length > 0)
                    {
                        var errors = response.errors[0];

                        dto.message = errors.message;
                        dto.status = 6101;
                        dto.error = new ResponseDto<UserStatusModel>.ErrorResponse
                        {
                            stack = errors.path,
                            message = errors.message
                        };
                    }
                }

                onUserStatusUpdate?.Invoke(dto);
                statusCallback.Invoke(dto);

            });
        }

        /// <summary>
        /// Sends only id and DisplayName. An empty displayName is dropped by ToGraphQLMutation,
        /// which leaves a mutation carrying id alone.
        /// </summary>
        public static void UpdateDisplayName(string identityId, ServiceCredentials credentials, string displayName, Action<UserStatusModel> resultCallback)
        {
            var status = new UserStatusModel
            {
                id = identityId,
                DisplayName = displayName,
            };

            var gqlMutation = status.ToGraphQLMutation();

            var payload = new { query = gqlMutation };

            var payloadJson = JsonConvert.SerializeObject(payload);

            Debug.Log("UpdateDisplayName: " + payloadJson);

            AppSyncService.InvokeUserAuth<DataResponseUserSyncStatusFromTimeUpdate>(payloadJson, credentials, response =>
            {
                var dto = new ResponseDto<UserStatusModel>();
                try
                {
                    dto.data = response.data.updateUserSyncStatus;
                }
                catch (Exception ex)
                {
                    dto.message = ex.ToString();
                    dto.status = 6004;
                    dto.error = new ResponseDto<UserStatusModel>.ErrorResponse
                    {
                        stack = "",
                        message = ex.ToString()
                    };

                    if (response.errors.Length > 0)
                    {
                        var errors = response.errors[0];
                        dto.message = errors.message;
                        dto.status = 6104;
                        dto.error = new ResponseDto<UserStatusModel>.ErrorResponse
                        {
                            stack = errors.path,
                            message = errors.message
                        };
                    }
                }

                onUserStatusUpdate?.Invoke(dto);
                // Also passes the parsed data, which is null when the call failed.
                resultCallback?.Invoke(dto.data);
            });
        }
    }

    /// <summary>
    /// Client copy of the user sync status record; nullable fields let ToGraphQLMutation tell unset
    /// values apart from zero or a default date.
    /// </summary>
    public class UserStatusModel
    {
        public string id;
        public string DeviceId;
        public DateTime? LastModifiedDateTime;
        public int? StoredOnlineDiveLogs;
        public string UserDevOptions;
        public string DisplayName;
        public string Icon;

        public static string GraphQLQuery(string id)
        {
            var fields = "id, DeviceId, LastModifiedDateTime, StoredOnlineDiveLogs, UserDevOptions, DisplayName";
            // JsonConvert.ToString yields a quoted, escaped string literal, so an id of abc
            // becomes getUserSyncStatus(id :"abc"), and quotes inside the id cannot break the
            // query text.
            return "query status{ getUserSyncStatus(id :" + JsonConvert.ToString(id) + " ){ " + fields + " } }";
        }

        /// <summary>
        /// Builds the input object by hand with unquoted GraphQL keys, and each optional field
        /// appears only when set. For example, id u1 and StoredOnlineDiveLogs 5 give {id:"u1",
        /// StoredOnlineDiveLogs:5}.
        /// </summary>
        public string ToGraphQLMutation()
        {
            var vars = "{";

            vars += "id:" + JsonConvert.ToString(id);

            if (!string.IsNullOrEmpty(DeviceId))
            {
                vars += ", DeviceId:" + JsonConvert.ToString(DeviceId);
            }

            if (LastModifiedDateTime.HasValue)
            {
                // The round-trip "O" format keeps fractional seconds and the time zone marker that
                // the value's Kind gives; the quotes are added by hand around it.
                vars += ", LastModifiedDateTime:\"" + LastModifiedDateTime.Value.ToString("O") + "\"";
            }

            if (StoredOnlineDiveLogs.HasValue)
            {
                vars += $", StoredOnlineDiveLogs:{StoredOnlineDiveLogs.Value}";
            }

            if (!string.IsNullOrEmpty(UserDevOptions))
            {
                vars += ", UserDevOptions:" + JsonConvert.ToString(UserDevOptions);
            }

            if (!string.IsNullOrEmpty(DisplayName))
            {
                vars += ", DisplayName:" + JsonConvert.ToString(DisplayName);
            }


            vars += "}";

            // The selection set the mutation returns; UserDevOptions is not requested, so mutation
            // replies leave it null.
            var fieldList = new List<string>();
            fieldList.Add("id");
            fieldList.Add("DeviceId");
            fieldList.Add("LastModifiedDateTime");
            fieldList.Add("DisplayName");
            fieldList.Add("StoredOnlineDiveLogs");

            var fieldText = string.Join(",", fieldList);
            return "mutation updateStatus{ updateUserSyncStatus(input: " + vars + ") { " + fieldText + " } }";

        }
    }
}
