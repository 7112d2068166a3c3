/*
 * Base class for objects that exchange JSON with the static MobileInput registry. Start registers
 * the instance and keeps the returned id, OnDestroy removes it, and Execute forwards data under
 * that id. Subclasses overriding Start or OnDestroy must call the base method to keep registration
 * intact.
 */
using Assets.Scripts.UI.GUI.Mobile.UnityMobileInput.Json;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.Mobile.UnityMobileInput
{
    public abstract class MobileInputReceiver : MonoBehaviour
    {
        private int _id;

        protected virtual void Start()
        {
            _id = MobileInput.Register(this);
        }

        protected virtual void OnDestroy()
        {
            MobileInput.RemoveReceiver(_id);
        }

        protected void Execute(JsonObject data)
        {
            MobileInput.Execute(_id, data);
        }

        public abstract void Send(JsonObject data);
        public abstract void Hide();
    }
}
