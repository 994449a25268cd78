// Stand-in for VoxelBusters Native Plugins (NPBinding): alert dialogs wait in a queue for the player's
// answer (the host shows NPBinding.UI.CurrentDialog and calls NPBinding.UI.Answer); store links are
// printed on the console.
using System.Collections.Generic;
using UnityEngine;

// NPBinding itself is in the global namespace, as in the plugin; its parts are in VoxelBusters.NativePlugins.
public static class NPBinding
{
    public static VoxelBusters.NativePlugins.UI UI { get; } = new VoxelBusters.NativePlugins.UI();
    public static VoxelBusters.NativePlugins.Utility Utility { get; } = new VoxelBusters.NativePlugins.Utility();
}

namespace VoxelBusters.NativePlugins
{
    public class AlertDialog
    {
        public string title;
        public string message;
        public string[] buttons;
        public UI.AlertDialogCompletion onCompletion;
    }

    public class UI
    {
        public delegate void AlertDialogCompletion(string _buttonPressed);

        readonly Queue<AlertDialog> dialogs = new Queue<AlertDialog>();

        // The dialog on screen (later ones wait behind it), or null.
        public AlertDialog CurrentDialog => dialogs.Count > 0 ? dialogs.Peek() : null;

        public void ShowAlertDialogWithSingleButton(string _title, string _message, string _button, AlertDialogCompletion _onCompletion)
        {
            ShowAlertDialogWithMultipleButtons(_title, _message, new[] { _button }, _onCompletion);
        }

        public void ShowAlertDialogWithMultipleButtons(string _title, string _message, string[] _buttons, AlertDialogCompletion _onCompletion)
        {
            dialogs.Enqueue(new AlertDialog { title = _title, message = _message, buttons = _buttons, onCompletion = _onCompletion });
            Debug.Log("Dialog: " + _title + " - " + _message + " [" + string.Join(" | ", _buttons) + "]");
        }

        // Presses the current dialog's button with this text (case-insensitive) or 1-based number,
        // closes the dialog and calls its completion with the button's text. False if nothing matched.
        public bool Answer(string button)
        {
            AlertDialog dialog = CurrentDialog;
            if (dialog == null) return false;
            int index = System.Array.FindIndex(dialog.buttons, b => string.Equals(b ?? "", button, System.StringComparison.OrdinalIgnoreCase));
            if (index < 0 && int.TryParse(button, out int number) && number >= 1 && number <= dialog.buttons.Length) index = number - 1;
            if (index < 0) return false;
            dialogs.Dequeue();
            if (dialog.onCompletion != null) dialog.onCompletion(dialog.buttons[index]);
            return true;
        }
    }

    public class Utility
    {
        public string GetBundleIdentifier() => Application.identifier;

        public void OpenStoreLink(string _applicationID)
        {
            System.Console.WriteLine("[store page] " + _applicationID);
        }
    }
}
