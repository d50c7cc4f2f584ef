// Stand-in for AndroidHUD: the progress HUD is a plain window with its text over the activity, until dismissed.
using Android.App;
using Android.Content;
using Android.Host;
using Android.Widget;

namespace AndroidHUD
{
	public enum MaskType { None, Clear, Black }

	public partial class AndHUD
	{
		private HudDialog _dialog;

		public static AndHUD Shared { get; } = new AndHUD();

		/// <summary>
		/// maskType is ignored here, whereas AndroidHUD uses it to choose the backdrop behind the
		/// HUD. Progress is only written as a percentage after the status text, with no drawn
		/// progress indicator.
		/// </summary>
		public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black)
		{
			OnUiThread(() =>
			{
				if (_dialog == null || !_dialog.IsShowing)
				{
					_dialog = new HudDialog(context);
					_dialog.SetCancelable(false);
					_dialog.SetContentView(_dialog.Status);
					_dialog.Show();
				}
				_dialog.Status.Text = progress >= 0 ? status + " " + progress + "%" : status ?? "";
			});
		}

		public void Dismiss(Context context = null)
		{
			OnUiThread(() =>
			{
				_dialog?.Dismiss();
				_dialog = null;
			});
		}

		private static void OnUiThread(System.Action action)
		{
			if (AndroidHost.Current.IsMainThread)
				action();
			else
				AndroidHost.Current.Post(action);
		}
	}

	public partial class HudDialog : Dialog
	{
		public HudDialog(Context context) : base(context)
		{
			Status = new TextView(context);
		}

		public TextView Status { get; }
	}
}
