/*
 * Shows notifications as pooled prefab instances stacked under a content transform and removes
 * them with an animated, delayed release. Load instantiates the controller prefab and calls Init,
 * which has to run before any Show because creation takes objects from the pool. Create builds a
 * Notification, wires its click and release callbacks back to Release, takes a pooled object and
 * starts its move-in animation. Release is guarded by two collections: _notifications holds shown
 * notifications and _releasing holds those mid-release, so a repeated call for the same
 * notification returns at once.
 */
using System.Collections.Generic;
using EZObjectPools;
using QuabeRix.TELBETEC.Frames;
using UnityEngine;

namespace QuabeRix.TELBETEC.Widgets.Notification
{
    public class NotificationController : MonoBehaviour
    {
        /// <summary>
        /// Seconds a released object stays active after leaving the list, before it is reset and
        /// deactivated.
        /// </summary>
        private const float DO_NOT_REUSE_FOR = 5f;
        
        [SerializeField] private RectTransform _content;
        [SerializeField] private GameObject _notiPrefab;

        private List<Notification> _notifications = new List<Notification>();

        private HashSet<Notification> _releasing = new HashSet<Notification>();
        
        private EZObjectPool _notiObjectPool = null;
        
        void Start()
        {

        }

        public void Init()
        {
            _notiObjectPool = EZObjectPool.CreateObjectPool(_notiPrefab, "NotificationControllerPool", 5, true, true, false);
        }
        
        public void ShowContent(bool show)
        {
            _content.gameObject.SetActive(show);
        }
        
        public Notification Show(string label, string icon = "")
        {
            var noti = Create(label);
            noti.Content.Icon = icon;
            noti.Update();
            return noti;
        }
        
        public Notification Show(string label, Sprite icon)
        {
            var noti = Create(label);
            noti.Content.SubIcon = icon;
            // The sprite overload also starts the notification's progress slider at zero.
            noti.Slider.SetProgress(0f);
            noti.Update();
            return noti;
        }

        private Notification Create(string label)
        {
            // The Title setter runs Update while View is still null, so it only stores the label
            // until Update is called after the view exists.
            var noti = new Notification {Title = label};
            _notifications.Add(noti);
            noti.Release = () => Release(noti);
            noti.OnClick = () => Release(noti);
            // The body click, the left button and Release all go to the same Release call, so any
            // of them dismisses the notification.
            noti.Content.Action = noti.OnClick;
            noti.Content.LeftAction = () => Release(noti);
            CreateNotiObject(noti);
            noti.SetDefaultIcon();
            return noti;
        }

        private GameObject CreateNotiObject(Notification noti)
        {
            // On failure the notification gets no GameObject, View or NotiMover.
            if (!_notiObjectPool.TryGetNextObject(Vector3.zero, Quaternion.identity, out var obj))
            {
                Debug.LogError("TryGetNextObject did not get an object from pool. Unable to Create object for NotificationController");
                return null;
            }

            var rect = obj.GetComponent<RectTransform>();
            noti.NotiMover = obj.GetComponentInChildren<NotiMover>();
            noti.NotiMover.MoveRect.gameObject.SetActive(true);
            noti.GameObject = obj;
            noti.View = obj.GetComponentInChildren<SelectViewLabelValue>();
            obj.transform.SetParent(_content);
            // Placing it last among the siblings puts the newest notification at the end of the
            // content list.
            rect.SetAsLastSibling();
            rect.localScale = Vector3.one;
            rect.position = Vector2.zero;
            noti.NotiMover.MoveIn();
            return obj;
        }

        public async void Release(Notification noti)
        {
            // Contains rejects notifications not shown by this controller or already removed, and
            // HashSet.Add returns false when a release is already in progress.
            if (!_notifications.Contains(noti) || !_releasing.Add(noti))
            {
                return;
            }

            noti.NotiMover.MoveOut();
            // Waits one second after MoveOut starts before moving the object back under the pool.
            await new WaitForSeconds(1f);
            noti.GameObject.transform.SetParent(_notiObjectPool.transform);
            
            noti.NotiMover.MoveRect.gameObject.SetActive(false);
            // Waits one update before removing the entry, then asks each remaining NotiMover to
            // recompute its position.
            await new WaitForUpdate();
            _notifications.Remove(noti);
            UpdatePositionIndexs();
            
            // After the wait, restores white text, hides the value text, deactivates the object
            // and clears the releasing mark.
            await new WaitForSeconds(DO_NOT_REUSE_FOR);
            ResetNoti(noti);
            
            noti.GameObject.SetActive(false);
            _releasing.Remove(noti);
        }

        private void ResetNoti(Notification noti)
        {
            noti.Content.TextColour = Color.white;
            noti.View.Value.gameObject.SetActive(false);
            noti.Update();
        }

        private void UpdatePositionIndexs()
        {
            for (int index = 0; index < _notifications.Count; index++)
            {
                _notifications[index].NotiMover.UpdateIndexPosition();
            }
        }

        public static NotificationController Load()
        {
            // Loads the desktop controller prefab and sets up its pool before handing it out.
            FrameInstantiator.TryLoad<NotificationController>("FAB_NotificationController_Desktop", out _, out var noti);
            noti.Init();
            return noti;
        }
    }
}
