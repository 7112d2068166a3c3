/*
 * Contract for a profile view that is set up with its controller, the user profiles and a sync
 * controller.
 */
using Assets.Scripts.Sync.SyncV4;

namespace Assets.Scripts.Profile
{
  public interface IProfileView
  {
    void Initialize(ProfileController profileController, UserProfiles userProfiles, SyncThreadController syncThreadController);
  }
}
