// Part of the stand-in for the Android platform (Mono.Android): Android.App — services, activities, dialogs, alarms, pending intents.
using System;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.App
{
	public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }

	[Flags]
	public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

	/// <summary>A service: created once by the phone, then told of each start until it stops itself.</summary>
	public abstract class Service : Context
	{
		public virtual void OnCreate() { }
		/// <summary>The default asks to be kept running (Sticky), as on Android.</summary>
		public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
		public virtual void OnDestroy() { }
		/// <summary>Stops the service: OnDestroy is called and it leaves Phone.Services.</summary>
		public void StopSelf() => Phone.StopService(this);
	}

	public abstract class Activity : Context
	{
		protected virtual void OnCreate(Bundle savedInstanceState) { }
		internal void Create() => OnCreate(null);
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public string Icon { get; set; }
		public string Label { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public string Icon { get; set; }
		public string Label { get; set; }
	}

	/// <summary>The actions (and data scheme) a manifest receiver answers to.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; }
		public string[] Categories { get; set; }
		public string DataScheme { get; set; }
	}

	/// <summary>A dialog with a title, a message and up to two buttons. Stand-in: Click answers it.</summary>
	public class AlertDialog
	{
		private readonly Context context;
		private readonly EventHandler<DialogClickEventArgs> positive;
		private readonly EventHandler<DialogClickEventArgs> negative;

		private AlertDialog(Builder b)
		{
			context = b.Context;
			Title = b.Title;
			Message = b.Message;
			IconId = b.IconId;
			PositiveText = b.PositiveTextId == 0 ? null : context.GetString(b.PositiveTextId);
			NegativeText = b.NegativeTextId == 0 ? null : context.GetString(b.NegativeTextId);
			positive = b.Positive;
			negative = b.Negative;
		}

		public string Title { get; }
		public string Message { get; }
		public int IconId { get; }
		/// <summary>Text of the positive button, null when there is none.</summary>
		public string PositiveText { get; }
		public string NegativeText { get; }
		public bool IsShowing { get; private set; }

		/// <summary>Shows the dialog: it joins Phone.Dialogs and "Dialog: title: message" is printed.</summary>
		public void Show()
		{
			if (IsShowing) return;
			IsShowing = true;
			Phone phone = context.Phone;
			if (!phone.Dialogs.Contains(this)) phone.Dialogs.Add(this);
			phone.Print("Dialog: " + Title + ": " + Message);
		}

		public void Cancel() => IsShowing = false;

		/// <summary>Stand-in only: presses a button — its handler runs with this dialog as sender, then the dialog is dismissed.</summary>
		public void Click(bool positiveButton)
		{
			if (!IsShowing) throw new InvalidOperationException("The dialog is not showing");
			if ((positiveButton ? PositiveText : NegativeText) == null) throw new InvalidOperationException("The dialog has no " + (positiveButton ? "positive" : "negative") + " button");
			(positiveButton ? positive : negative)?.Invoke(this, new DialogClickEventArgs(positiveButton ? -1 : -2));
			IsShowing = false;
		}

		public class Builder
		{
			internal readonly Context Context;
			internal string Title, Message;
			internal int IconId, PositiveTextId, NegativeTextId;
			internal EventHandler<DialogClickEventArgs> Positive, Negative;

			public Builder(Context context) { Context = context ?? throw new ArgumentNullException(nameof(context)); }

			public Builder SetTitle(string title) { Title = title; return this; }
			public Builder SetMessage(string message) { Message = message; return this; }
			public Builder SetIcon(int iconId) { IconId = iconId; return this; }
			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { PositiveTextId = textId; Positive = handler; return this; }
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { NegativeTextId = textId; Negative = handler; return this; }
			public AlertDialog Create() => new AlertDialog(this);
		}
	}

	public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

	/// <summary>Keeps the pending alarms in Phone.Alarms; nothing fires by itself (PendingIntent.Send delivers).</summary>
	public class AlarmManager : Java.Lang.Object
	{
		private readonly Phone phone;
		internal AlarmManager(Phone phone) { this.phone = phone; }

		/// <summary>Replaces a pending alarm with an equal PendingIntent.</summary>
		public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
		{
			Cancel(operation);
			phone.Alarms.Add(new Alarm(type, triggerAtMillis, operation));
		}

		public void Cancel(PendingIntent operation)
		{
			foreach (Alarm a in phone.Alarms.Where(a => a.Operation.Equals(operation)).ToList()) phone.Alarms.Remove(a);
		}
	}

	[Flags]
	public enum PendingIntentFlags
	{
		Immutable = 0x04000000,
		UpdateCurrent = 0x08000000,
		CancelCurrent = 0x10000000,
		NoCreate = 0x20000000,
		OneShot = 0x40000000,
	}

	/// <summary>
	/// An intent to start a service or send a broadcast later. Two are equal, as on Android, when kind,
	/// request code, action, data, component and package are (extras are not compared). Asking again
	/// for an equal one gives the existing one (with its extras replaced under UpdateCurrent).
	/// </summary>
	public sealed class PendingIntent
	{
		private enum Kind { Service, Broadcast }

		private readonly Phone phone;
		private readonly Kind kind;
		private readonly int requestCode;
		private Intent intent;
		private bool oneShot;

		private PendingIntent(Phone phone, Kind kind, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			this.phone = phone;
			this.kind = kind;
			this.requestCode = requestCode;
			this.intent = new Intent(intent);
			oneShot = (flags & PendingIntentFlags.OneShot) != 0;
		}

		public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
			=> Get(context, Kind.Service, requestCode, intent, flags);

		public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
			=> Get(context, Kind.Broadcast, requestCode, intent, flags);

		private static PendingIntent Get(Context context, Kind kind, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			var wanted = new PendingIntent(context.Phone, kind, requestCode, intent, flags);
			PendingIntent existing = context.Phone.PendingIntents.FirstOrDefault(p => p.Equals(wanted));
			if (existing != null && (flags & PendingIntentFlags.CancelCurrent) != 0)
			{
				context.Phone.PendingIntents.Remove(existing);
				existing = null;
			}
			if (existing != null)
			{
				if ((flags & PendingIntentFlags.UpdateCurrent) != 0) existing.intent = wanted.intent;
				return existing;
			}
			if ((flags & PendingIntentFlags.NoCreate) != 0) return null;
			context.Phone.PendingIntents.Add(wanted);
			return wanted;
		}

		/// <summary>Stand-in only: a copy of the intent it will deliver.</summary>
		public Intent Intent => new Intent(intent);

		/// <summary>Delivers now: starts the service or sends the broadcast.</summary>
		public void Send()
		{
			if (oneShot) phone.PendingIntents.Remove(this);
			if (kind == Kind.Service) phone.StartService(new Intent(intent));
			else phone.SendBroadcast(new Intent(intent));
		}

		public override bool Equals(object obj)
		{
			return obj is PendingIntent p && p.phone == phone && p.kind == kind && p.requestCode == requestCode
				&& p.intent.Action == intent.Action && Equals(p.intent.Data, intent.Data) && p.intent.Component == intent.Component
				&& p.intent.ComponentName == intent.ComponentName && p.intent.Package == intent.Package;
		}

		public override int GetHashCode() => HashCode.Combine(kind, requestCode, intent.Action, intent.Data, intent.Component, intent.Package);
		public override string ToString() => "PendingIntent{" + kind + " " + intent + "}";
	}
}
