/*
 * Runs a one-time metadata repair per user name, skipping users whose PlayerPrefs key, built from
 * a fixed prefix plus the name, already exists.
 */
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Profile;
using UnityEngine;
using RalbeVia;

namespace Assets.Scripts.Sync
{
    public class FixupSync
    {
        private const string PLAYERPREFS_PERFORMED_METADATA_REPAIR = "PERFORMED_METADATA_REPAIR_";

        /// <summary>
        /// The marker key is written only in the success callback, so a failed repair leaves it
        /// unset and the repair runs again on the next call.
        /// </summary>
        public static void FixupRepairMetadata(ProfileController _profileController, string _userName)
        {
#pragma warning disable 162
            if (PlayerPrefs.HasKey(PLAYERPREFS_PERFORMED_METADATA_REPAIR + _userName))
                return;
            _profileController.RepairMetadata( () => PlayerPrefs.SetInt(PLAYERPREFS_PERFORMED_METADATA_REPAIR + _userName, 1 ), (code, failMessage) => { });
#pragma warning restore 162
        }

        /// <summary>
        /// Requests the server-side repair through CloudService with the model's identity,
        /// credentials and token, and ignores both the response and any failure.
        /// </summary>
        public static void FixupRepairMetadata(UserAccount model, object fixupReport)
        {
            if (PlayerPrefs.HasKey(PLAYERPREFS_PERFORMED_METADATA_REPAIR + model.Username))
                return;

            CloudService.RepairServerSyncV3Metadata( model.Username, model.IdentityId, model.TemporaryCredentials, model.Token,
                ( responseString ) => { },
                ( invokeLambdaFailureResponse ) => { });
        }
    }
}
