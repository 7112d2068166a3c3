/*
 * Coordinates frames. The constructor subscribes to FrameRegistrar, so each frame that registers
 * gets its request delegates wired to this controller and is added to FrameLookup. Open shows a
 * frame and pushes stackable frames onto the FrameStackController. Close hides a non-stackable
 * frame alone, but a stackable frame is closed with everything PopDownTo removes. Closed frames
 * marked DestroyOnClose are removed from the lookup and destroyed. Loading goes through
 * FrameInstantiator, and the loaded frame registers itself from its own Awake and Start.
 */
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.UI.GUI.Mobile;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuabeRix.TELBETEC.Frames
{
    public class FrameController
    {
        private readonly FrameLookup FrameLookup;
        public readonly FrameStackController StackController;

        public ActionHandlers<Frame> OnFrameOpened = new ActionHandlers<Frame>();
        public ActionHandlers<Frame> OnFrameClosed = new ActionHandlers<Frame>();
        public ActionHandlers<Frame> OnFrameRegistered = new ActionHandlers<Frame>();

        public FrameController(FrameStackController stackController, FrameLookup frameLookup)
        {
            StackController = stackController;
            FrameLookup = frameLookup;

            // Frames that registered before this subscription are only seen if they register
            // again, as Frame does in Start.
            FrameRegistrar.OnRegister += OnRegister;
        }

        private void OnRegister(Frame frame)
        {
            SetupFrame(frame);
            FrameLookup.AddToLookup(frame);
            OnFrameRegistered?.Invoke(frame);
        }

        public Frame Load<T>(string resourcePath, Transform targetParent = null) where T : MonoBehaviour
        {
            // Returns null whenever TryLoad fails, including when a frame was instantiated but has
            // no T controller.
            if (TryLoad<T>(resourcePath, out Frame frame, out _, targetParent))
            {
                return frame;
            }

            return null;
        }

        public void Load<T>(string resourcePath, out Frame frame, out T controller, Transform targetParent = null) where T : MonoBehaviour
        {
            TryLoad(resourcePath, out frame, out controller, targetParent);
        }

        public bool TryLoad<T>(string resourcePath, out Frame frame, out T controller, Transform targetParent = null) where T : MonoBehaviour
        {
            if (FrameInstantiator.TryLoad(resourcePath, out frame, out controller, targetParent))
            {
                return true;
            }

            return false;
        }

        public Frame GetFrameFromType<T>() where T : MonoBehaviour
        {
            // Returns the first registered frame whose controller is a T, or null when there is
            // none.
            FrameLookup.TryGet(out Frame frame, out T controller);
            return frame;
        }

        public void Get<T>(out Frame frame, out T controller) where T : MonoBehaviour
        {
            FrameLookup.TryGet(out frame, out controller);
        }

        public void GetOrLoad<T>(string resourcePath, out Frame frame, Transform parent = null) where T : MonoBehaviour
        {
            TryGetOrLoad<T>(resourcePath, out frame, out _, parent);
        }

        public void GetOrLoad<T>(string resourcePath, out Frame frame, out T controller, Transform parent = null) where T : MonoBehaviour
        {
            TryGetOrLoad(resourcePath, out frame, out controller, parent);
        }

        public bool TryGetOrLoad<T>(string resourcePath, out Frame frame, out T controller, Transform parent = null) where T : MonoBehaviour
        {
            // An already-registered frame with a T controller is reused instead of instantiating
            // another copy.
            if (FrameLookup.TryGet(out frame, out controller))
            {
                return true;
            }
            else
            {
                if (TryLoad(resourcePath, out frame, out controller, parent))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsOpen(Frame frame)
        {
            if (frame == null)
            {
                return false;
            }

            // A stackable frame counts as open only while it is on the stack, whatever its
            // visibility.
            if (frame.IsStackable)
            {
                return StackController.IsInStack(frame);
            }

            return frame.IsVisible();
        }

        public void Open(Frame frame)
        {
            if (frame == null)
            {
                Debug.LogError("FrameController: Open Frame is null.");
                return;
            }

            // Showing first matters for an already-stacked frame: AddFrameToStackIfStackable
            // closes the frames above it, and it stays shown.
            frame.Show();
            AddFrameToStackIfStackable(frame);

            OnFrameOpened?.Invoke(frame);
            frame.OnOpened?.Invoke();
        }

        public void Close(Frame frame)
        {
            // Closing a frame that is not open does nothing, so repeated close requests are
            // ignored.
            if (!IsOpen(frame))
            {
                return;
            }

            List<Frame> framesToClose = new List<Frame>();

            if (!frame.IsStackable)
            {
                framesToClose.Add(frame);
            }
            else
            {
                Frame[] frames = StackController.PopDownTo(frame);
                framesToClose.AddRange(frames);
            }

            CloseProcessFrames(framesToClose);
        }

        private void CloseProcessFrames(List<Frame> framesToClose)
        {
            foreach (Frame frame in framesToClose)
            {
                // Handlers run after the frame is hidden but before it is destroyed, so they still
                // receive a live object.
                frame.Hide();

                OnFrameClosed?.Invoke(frame);
                frame.OnClosed?.Invoke();

                if (frame.DestroyOnClose)
                {
                    FrameLookup.Remove(frame);
                    frame.Destroy();
                }
            }
        }

        public void CloseEntireStack()
        {
            // Enumerable.Reverse buffers the array, so Close changing the stack does not disturb
            // this loop. Frames already popped by an earlier Close fail IsOpen and are skipped.
            foreach (Frame frame in StackController.FrameStack.Reverse())
            {
                Close(frame);
            }
        }

        public void CloseDownTo(Frame frame, bool include)
        {
            if(frame == null)
            {
                return;
            }

            if (!IsOpen(frame))
            {
                return;
            }

            // include decides whether the target frame itself is popped and closed, or only the
            // frames above it.
            Frame[] frames = StackController.PopToTargetFrame(frame, include);
            CloseProcessFrames(frames.ToList());
        }

        private void AddFrameToStackIfStackable(Frame frame)
        {
            if (!frame.IsStackable)
            {
                return;
            }

            if (!StackController.IsInStack(frame))
            {
                StackController.Push(frame);
                return;
            }

            // Reopening a stacked frame closes everything above it and shows it again in case it
            // had been hidden.
            CloseDownTo(frame, false);
            frame.Show();
        }

        private void SetupFrame(Frame frame)
        {
            frame.RequestToClose = () => Close(frame);
            frame.RequestToOpen = () => Open(frame);
            // Unlike the two assignments above, this uses +=, so a frame registered twice chains
            // two delegates and the Func returns the last one's result.
            frame.RequestIsOpen += () => IsOpen(frame);
        }
    }
}
