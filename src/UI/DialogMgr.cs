/*
 * Provides the dialogs and the progress panel shown during resource updates. Dialog wraps a text
 * label and an integer-keyed event set, and hiding a visible dialog drops every subscriber, so
 * each showing needs a fresh subscription. Dialog1Button and Dialog2Button hook their NGUI buttons
 * in Awake and fire their event ids through that set. ResUpdatePanel registers itself as a static
 * instance, shows one-button prompts, parses progress strings and tracks a three-value download
 * state. Misc.Create turns an action plus its argument into a parameterless NGUI callback.
 */
using System;
using UI;
using UnityEngine;

namespace UI
{
    public class DialogMgr : Singleton<DialogMgr>
    {
        public bool isDone { get; protected set; }

        public DialogMgr()
        {
            isDone = false;
        }

        public void Init()
        {
        }
    }

    public class Dialog : MonoBehaviour
    {
        /// <summary>
        /// Subclasses number their own events from 3. Dialog1Button's click and Dialog2Button's ok
        /// share the value 3 without conflict because each dialog has its own event set.
        /// </summary>
        public const int EventShowDialog = 1;
        public const int EventHideDialog = 2;

        [SerializeField] JALVIVO.NGUISymbolText text;

        public string Text
        {
            get { return text.Text; }
            set { text.Text = value; }
        }

        [Serializable]
        public class Button
        {
            [SerializeField] internal UIButton button;
            [SerializeField] UILabel text;

            public string Text
            {
                get { return text.text; }
                set { text.text = value; }
            }
        }

        protected CE.EventSet<int> mEventSet = new CE.EventSet<int>();
        public CE.EventSet<int> EventSet { get { return mEventSet; } }

        /// <summary>
        /// Returns early when the object is already in the requested state, so hiding an already
        /// hidden dialog keeps its subscribers. Hiding a visible one deactivates it and then
        /// removes all events.
        /// </summary>
        public virtual void SetVisible(bool value)
        {
            if (gameObject.activeSelf == value)
            {
                return;
            }

            gameObject.SetActive(value);
            if (!value)
            {
                mEventSet.removeAllEvents();
            }
        }
    }

    public class Dialog1Button : Dialog
    {
        public const int EventButtonClick = 3;

        [SerializeField] Button button;

        public Button btn { get { return button; } }

        void Awake()
        {
            // EventDelegate.Set replaces the button's existing onClick delegates rather than
            // adding to them, so each click fires this handler once.
            EventDelegate.Set(button.button.onClick, OnButtonClick);
        }

        void OnButtonClick()
        {
            EventSet.fireEvent(EventButtonClick, new CE.EventArgs(this));
        }
    }

    public class Dialog2Button : Dialog
    {
        public const int EventButtonClickOk = 3;
        public const int EventButtonClickCancel = 4;

        [SerializeField] Button okBtn;
        [SerializeField] Button cancelBtn;

        public Button ok { get { return okBtn; } }

        public Button cannel { get { return cancelBtn; } }

        void Awake()
        {
            EventDelegate.Set(okBtn.button.onClick, OnButtonClickOk);
            EventDelegate.Set(cancelBtn.button.onClick, OnButtonClickCancel);
        }

        void OnButtonClickOk()
        {
            EventSet.fireEvent(EventButtonClickOk, new CE.EventArgs(this));
        }

        void OnButtonClickCancel()
        {
            EventSet.fireEvent(EventButtonClickCancel, new CE.EventArgs(this));
        }
    }

    public class Misc
    {
        /// <summary>
        /// Stores an action and its argument so that NGUI's argument-less Callback can invoke it
        /// later. A null action makes On do nothing.
        /// </summary>
        class CallBack<T>
        {
            T param;
            Action<T> action;
            public CallBack(Action<T> fun, T p)
            {
                action = fun;
                param = p;
            }
            public void On()
            {
                if (action != null)
                {
                    action(param);
                }
            }
        }
        /// <summary>
        /// Example: Create&lt;int&gt;(Show, 5) returns a delegate that calls Show(5) each time NGUI
        /// invokes it.
        /// </summary>
        static public EventDelegate.Callback Create<T>(Action<T> fun, T p)
        {
            return new CallBack<T>(fun, p).On;
        }

    }

    public class ResUpdatePanel : MonoBehaviour
    {
        public Dialog1Button dialog1;
        public Dialog2Button dialog2;
        public UIUpdateJindu jinduUI;       // 下载进度
        public UILabel label;
        public UILabel downloadInfo;

        public UnityEngine.Object[] obj_destroys;

        enum DownloadState
        {
            Init,
            Downloading,
            Finished,
        }

        /// <summary>
        /// Starts as Finished, so HasFinished reports true until InitDownloader or StartDownload
        /// changes the state.
        /// </summary>
        DownloadState mDownloadState = DownloadState.Finished;

        public static ResUpdatePanel instance { get; protected set; }

        /// <summary>
        /// Hiding first clears the subscribers of a visible dialog before the new one is added, so
        /// only this subscriber hears event id name (for example 3, EventButtonClick) after the
        /// dialog is shown again.
        /// </summary>
        public void SetDialog1(string content, string okText, int name, CE.Subscriber subscriber)
        {
            dialog1.SetVisible(false);
            dialog1.Text = content;
            dialog1.btn.Text = okText;
            dialog1.EventSet.subscribeEvent(name, subscriber);
            dialog1.SetVisible(true);
        }

        public void SetDownloadState(string state)
        {
            if (label != null)
            {
                label.text = state;
            }
        }

        /// <summary>
        /// info must split on '|' into exactly three parts: source, progress and text. Any other
        /// count is ignored. Example: "a|0.5|1MB/2MB" shows "a (1MB/2MB)" and sets progress 0.5. An
        /// unparsable progress value leaves jindu at 0, because TryParse writes 0 on failure.
        /// </summary>
        public void UpdateDownloading(string info)
        {
            string[] strArray = info.Split('|');
            if (strArray.Length == 3)
            {
                string sourceStr = strArray[0];
                string jinduStr = strArray[1];

                string textStr = strArray[2];
                if (downloadInfo != null)
                {
                    downloadInfo.text = string.Format("{0} ({1})", sourceStr, textStr);
                }

                float jindu = 0;
                float.TryParse(jinduStr, out jindu);
                jinduUI.SetData(jindu);
            }
        }
        /// <summary>
        /// Puts zero readings in the info label and the progress bar before the first
        /// UpdateDownloading call, then marks the state Downloading.
        /// </summary>
        public void StartDownload()
        {
            if (label != null)
            {
                label.text = "Downloading resources......Nico is here with you ^_^";
            }
            if (downloadInfo != null)
            {
                downloadInfo.gameObject.SetActive(true);
                downloadInfo.text = string.Format("{0}KB/S ({1}MB/{2}MB)", 0, 0, 0);
            }
            jinduUI.SetData(0);

            SetState(DownloadState.Downloading);
        }

        /// <summary>
        /// Hides the info label and clears the status text, so the panel shows no leftover progress
        /// once HasFinished turns true.
        /// </summary>
        public void FinishDownload()
        {
            if (label != null)
            {
                label.text = string.Empty;
            }
            if (downloadInfo != null)
            {
                downloadInfo.gameObject.SetActive(false);
            }

            SetState(DownloadState.Finished);
        }

        void SetState(DownloadState state)
        {
            mDownloadState = state;
        }

        public bool HasFinished()
        {
            if (mDownloadState == DownloadState.Finished)
                return true;
            return false;
        }

        public void InitDownloader()
        {
            SetState(DownloadState.Init);
        }

        /// <summary>
        /// Publishes this component as instance. label is written here without the null check used
        /// elsewhere, so it must be assigned in the scene.
        /// </summary>
        void Awake()
        {
            instance = this;
            label.text = StrUtil.GetStr("正在连接服务器...");
            if(downloadInfo != null)
            {
                downloadInfo.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hands each listed object to AssetsUnLoadLite.Destroy, then drops the array reference.
        /// </summary>
        void OnDestroy()
        {
            // 清理资源
            if (obj_destroys == null)
            {
                return;
            }

            for (int index = 0; index < obj_destroys.Length; index++)
            {
                AssetsUnLoadLite.Destroy(obj_destroys[index]);
            }
            obj_destroys = null;
        }


    }
}
