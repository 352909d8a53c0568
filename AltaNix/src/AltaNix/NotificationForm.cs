using System;
using System.Drawing;
using System.Windows.Forms;
using TalviRen;

namespace AltaNix
{
	/// <summary>
	/// Lists the notifications posted through TalviRen.Notification (from any thread) and comes
	/// forward when one arrives. Selecting one shows its details and exception.
	/// </summary>
	public class NotificationForm : SingleInstanceForm
	{
		private readonly ListView _list;
		private readonly TextBox _details;

		public NotificationForm()
		{
			Text = "Notifications";
			Size = new Size(700, 400);
			_list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
			_list.Columns.Add("Time", 140);
			_list.Columns.Add("Level", 70);
			_list.Columns.Add("Message", 470);
			_list.SelectedIndexChanged += (s, e) => ShowDetails();
			_details = new TextBox { Dock = DockStyle.Bottom, Height = 100, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
			var buttonClear = new Button { Text = "Clear", Dock = DockStyle.Bottom };
			buttonClear.Click += (s, e) => { _list.Items.Clear(); _details.Clear(); };
			Controls.Add(_list);
			Controls.Add(_details);
			Controls.Add(buttonClear);

			// The handle is made now, so that notices from other threads can be marshalled to
			// this window before it was ever shown.
			CreateHandle();
			Notification.NotificationPosted += Notification_NotificationPosted;
		}

		private void Notification_NotificationPosted(Notification notice)
		{
			if (IsDisposed) return;
			if (InvokeRequired)
			{
				BeginInvoke(new Action<Notification>(AddNotification), notice);
			}
			else
			{
				AddNotification(notice);
			}
		}

		private void AddNotification(Notification notice)
		{
			var item = new ListViewItem(new[] { notice.Timestamp.ToString("yyyy-MM-dd HH:mm:ss"), notice.Level.ToString(), notice.Message });
			item.Tag = notice;
			_list.Items.Insert(0, item);
			Show();
		}

		private void ShowDetails()
		{
			if (_list.SelectedItems.Count == 0) return;
			var notice = (Notification)_list.SelectedItems[0].Tag;
			_details.Text = notice.Message + Environment.NewLine + notice.Details
				+ (notice.HasException ? Environment.NewLine + notice.Exception : "");
		}

		protected override void Dispose(bool disposing)
		{
			Notification.NotificationPosted -= Notification_NotificationPosted;
			base.Dispose(disposing);
		}
	}
}
