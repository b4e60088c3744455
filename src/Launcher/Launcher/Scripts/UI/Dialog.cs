using System;
using UnityEngine;

namespace Launcher.Launcher.Scripts.UI
{
    /// <summary>
    /// A dialog with a title and a message; it keeps the actions of its two buttons and hides
    /// before running the one pressed.
    /// </summary>
    public class Dialog : MonoBehaviour
    {
        public string Title;
        public string Message;
        private Action confirmAction;
        private Action cancelAction;

        /// <summary>
        /// A dialog whose only button closes it.
        /// </summary>
        public void ShowCloseDialog(string title, string message, Action close)
        {
            ShowDialog(title, message, close, close);
        }

        public void ShowDialog(string title, string message, Action cancel, Action confirm)
        {
            Title = title;
            Message = message;
            cancelAction = cancel;
            confirmAction = confirm;
            gameObject.SetActive(true);
        }

        public void Confirm()
        {
            Action action = confirmAction;
            CloseDialog();
            action?.Invoke();
        }

        public void Cancel()
        {
            Action action = cancelAction;
            CloseDialog();
            action?.Invoke();
        }

        public void CloseDialog()
        {
            confirmAction = null;
            cancelAction = null;
            gameObject.SetActive(false);
        }
    }
}
