// Part of the stand-in for the Android platform (Mono.Android): Android.App — services, activities, dialogs, alarms, pending intents.
using System;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.App
{
	public enum StartCommandResult { Sticky = 1, NotSticky = 2 }

	[Flags]
	public enum StartCommandFlags { }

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
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public string Icon { get; set; }
	}

	/// <summary>The actions (and data scheme) a manifest receiver answers to.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; }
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
			positive = b.Positive;
			negative = b.Negative;
		}

		public string Title { get; }
		public string Message { get; }

		/// <summary>Shows the dialog: it joins Phone.Dialogs and "Dialog: title: message" is printed.</summary>
		public void Show()
		{
			Phone phone = context.Phone;
			phone.Dialogs.Add(this);
			phone.Print("Dialog: " + Title + ": " + Message);
		}

		/// <summary>Takes the dialog off the screen: it leaves Phone.Dialogs.</summary>
		public void Cancel()
		{
			context.Phone.Dialogs.Remove(this);
		}

		/// <summary>Stand-in only: presses a button — its handler runs with this dialog as sender, then the dialog closes.</summary>
		public void Click(bool positiveButton)
		{
			(positiveButton ? positive : negative)?.Invoke(this, new DialogClickEventArgs());
			Cancel();
		}

		public class Builder
		{
			internal readonly Context Context;
			internal string Title, Message;
			internal EventHandler<DialogClickEventArgs> Positive, Negative;

			public Builder(Context context) { Context = context; }

			public Builder SetTitle(string title) { Title = title; return this; }
			public Builder SetMessage(string message) { Message = message; return this; }
			public Builder SetIcon(int iconId) { return this; }
			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { Positive = handler; return this; }
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { Negative = handler; return this; }
			public AlertDialog Create() => new AlertDialog(this);
		}
	}

	public enum AlarmType { Rtc = 1 }

	/// <summary>Keeps the pending alarms in Phone.Alarms; nothing fires by itself (PendingIntent.Send delivers).</summary>
	public class AlarmManager : Java.Lang.Object
	{
		private readonly Phone phone;
		internal AlarmManager(Phone phone) { this.phone = phone; }

		/// <summary>Replaces a pending alarm with an equal PendingIntent.</summary>
		public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
		{
			Cancel(operation);
			phone.Alarms.Add(new Alarm(triggerAtMillis, operation));
		}

		public void Cancel(PendingIntent operation)
		{
			foreach (Alarm a in phone.Alarms.Where(a => a.Operation.Equals(operation)).ToList()) phone.Alarms.Remove(a);
		}
	}

	[Flags]
	public enum PendingIntentFlags
	{
		UpdateCurrent = 0x08000000,
	}

	/// <summary>
	/// An intent to start a service later. Two are equal, as on Android, when request code, action,
	/// data, component and package are (extras are not compared).
	/// </summary>
	public sealed class PendingIntent
	{
		private readonly Phone phone;
		private readonly int requestCode;
		private readonly Intent intent;

		private PendingIntent(Phone phone, int requestCode, Intent intent)
		{
			this.phone = phone;
			this.requestCode = requestCode;
			this.intent = new Intent(intent);
		}

		public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
			=> new PendingIntent(context.Phone, requestCode, intent);

		/// <summary>Delivers now: starts the service.</summary>
		public void Send()
		{
			phone.StartService(new Intent(intent));
		}

		public override bool Equals(object obj)
		{
			return obj is PendingIntent p && p.phone == phone && p.requestCode == requestCode
				&& p.intent.Action == intent.Action && Equals(p.intent.Data, intent.Data) && p.intent.Component == intent.Component
				&& p.intent.ComponentName == intent.ComponentName && p.intent.Package == intent.Package;
		}
	}
}
