using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using SmartExtensionCS.Aef.Control;
using SmartExtensionCS.Utils.Notification;
using SmartExtensionCS.Utils.Registration;
using SmartExtensionCS.Utils.Widget;
using Uri = Android.Net.Uri;

namespace SmartExtensionCS.Utils
{
    /// <summary>
    /// Base service of an extension. It handles the host's intents: register requests (and locale
    /// changes) register the extension, view events and refresh requests go to the subclass, widget
    /// requests go to the WidgetExtension of that host app. After each command the service stops
    /// unless it keeps running while an accessory is connected, or a widget is running.
    /// </summary>
    public abstract class ExtensionService : Service
    {
        public const string LocaleChangedIntent = "android.intent.action.LOCALE_CHANGED";

        private readonly Dictionary<string, WidgetExtension> widgets_ = new Dictionary<string, WidgetExtension>();

        public string ExtensionKey { get; protected set; }

        protected ExtensionService(string extensionKey)
        {
            ExtensionKey = extensionKey;
        }

        protected abstract RegistrationInformation GetRegistrationInformation();

        /// <summary>
        /// Whether the service keeps running while an accessory is connected; false by default.
        /// </summary>
        protected virtual bool ShouldKeepRunningWhenConnected
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Called after a register request with whether the registration succeeded.
        /// </summary>
        public virtual void OnRegisterRequest(bool success)
        {
            if (Dbg.DEBUG)
            {
                Dbg.Debug("OnRegisterRequest: " + success);
            }
        }

        /// <summary>
        /// Called when the user picks an action of an event on the accessory; the intent carries
        /// the event id and the action.
        /// </summary>
        protected virtual void OnViewEvent(Intent intent)
        {
        }

        /// <summary>
        /// Called when the host asks the extension to refresh its events.
        /// </summary>
        protected virtual void OnRefreshRequest()
        {
        }

        /// <summary>
        /// The widget to show on the given host app; null (no widget) by default.
        /// </summary>
        protected virtual WidgetExtension CreateWidgetExtension(string hostAppPackageName)
        {
            return null;
        }

        public override void OnCreate()
        {
            base.OnCreate();
            RegistrationInformation info = GetRegistrationInformation();
            if (info.SourcesToBeUpdatedAtServeceCreation)
            {
                try
                {
                    RegisterSources(info);
                }
                catch (Exception e)
                {
                    if (Dbg.DEBUG) Dbg.Error("Failed to update sources\n" + e.ToString());
                }
            }
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            if (intent != null)
            {
                string hostAppPackageName = intent.GetStringExtra(Aef.Registration.Intents.ExtraAhaPackageName);
                switch (intent.Action)
                {
                    case Aef.Registration.Intents.ExtensionRegisterRequestIntent:
                    case LocaleChangedIntent:
                        OnRegisterRequest(Register());
                        break;
                    case Aef.Registration.Intents.AccessoryConnectionIntent:
                        // Nothing to do but the stop check below, which reads the connection state.
                        break;
                    case Aef.Notification.Intents.ViewEventIntent:
                        OnViewEvent(intent);
                        break;
                    case Aef.Notification.Intents.RefreshRequestIntent:
                        OnRefreshRequest();
                        break;
                    case WidgetExtension.StartRefreshImageIntent:
                        WidgetExtension widget;
                        if (hostAppPackageName != null && !widgets_.TryGetValue(hostAppPackageName, out widget))
                        {
                            widget = CreateWidgetExtension(hostAppPackageName);
                            if (widget != null)
                            {
                                widgets_[hostAppPackageName] = widget;
                                widget.OnStartRefresh();
                            }
                        }
                        break;
                    case WidgetExtension.StopRefreshImageIntent:
                        if (hostAppPackageName != null && widgets_.TryGetValue(hostAppPackageName, out widget))
                        {
                            widgets_.Remove(hostAppPackageName);
                            widget.OnStopRefresh();
                        }
                        break;
                    case WidgetExtension.OnTouchIntent:
                        if (hostAppPackageName != null && widgets_.TryGetValue(hostAppPackageName, out widget))
                        {
                            widget.OnTouch((TouchAction)intent.GetIntExtra(WidgetExtension.ExtraTouchAction, 0),
                                intent.GetIntExtra(WidgetExtension.ExtraX, 0), intent.GetIntExtra(WidgetExtension.ExtraY, 0));
                        }
                        break;
                    case WidgetExtension.ScheduledRefreshIntent:
                        if (hostAppPackageName != null && widgets_.TryGetValue(hostAppPackageName, out widget))
                        {
                            widget.OnScheduledRefresh();
                        }
                        break;
                }
            }

            bool keepRunning = ShouldKeepRunningWhenConnected && ExtensionUtils.AreAnyAccessoriesConnected(this);
            if (!keepRunning && widgets_.Count == 0)
            {
                StopSelf();
            }
            return StartCommandResult.NotSticky;
        }

        /// <summary>
        /// Registers the extension, its API use on each host app that supports it, and its
        /// notification sources; false when any step fails.
        /// </summary>
        private bool Register()
        {
            try
            {
                RegistrationInformation info = GetRegistrationInformation();
                long extensionId = RegisterExtension(info);
                foreach (HostApplicationInfo hostApp in HostApplicationInfo.GetHostApplications(this))
                {
                    RegisterWithHostApp(info, hostApp, extensionId);
                }
                if (info.RequiredNotificationApiVersion > 0)
                {
                    RegisterSources(info);
                }
                return true;
            }
            catch (Exception e)
            {
                if (Dbg.DEBUG) Dbg.Error("Failed to register extension\n" + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Inserts this package's extension row, or updates it when it is there; returns its id.
        /// </summary>
        private long RegisterExtension(RegistrationInformation info)
        {
            ContentValues values = info.ExtensionRegistrationConfiguration;
            long extensionId = ExtensionUtils.GetExtensionId(this);
            if (extensionId == ExtensionUtils.InvalidId)
            {
                return long.Parse(Insert(Aef.Registration.Extension.Uri, values).LastPathSegment);
            }
            ContentResolver.Update(Aef.Registration.Extension.Uri, values, Aef.Registration.ExtensionColumns.Id + " = ?", new string[] { extensionId.ToString() });
            return extensionId;
        }

        /// <summary>
        /// Inserts or updates the extension's registrations row for the host app, with the API
        /// versions it uses there; a host app that supports none of them gets no row.
        /// </summary>
        private void RegisterWithHostApp(RegistrationInformation info, HostApplicationInfo hostApp, long extensionId)
        {
            bool widget = info.IsSupportedWidgetAvailable(this, hostApp);
            bool control = info.IsSupportedControlAvailable(this, hostApp);
            bool sensor = info.IsSupportedSensorAvailable(this, hostApp);
            if (!widget && !control && !sensor)
            {
                return;
            }

            ContentValues values = new ContentValues();
            values.Put(Aef.Registration.ApiRegistrationColumns.ExtensionId, extensionId);
            values.Put(Aef.Registration.ApiRegistrationColumns.HostApplicationPackage, hostApp.PackageName);
            values.Put(Aef.Registration.ApiRegistrationColumns.WidgetApiVersion, widget ? info.RequiredWidgetApiVersion : 0);
            values.Put(Aef.Registration.ApiRegistrationColumns.ControlApiVersion, control ? info.RequiredControlApiVersion : 0);
            values.Put(Aef.Registration.ApiRegistrationColumns.SensorApiVersion, sensor ? info.RequiredSensorApiVersion : 0);
            string where = string.Format("{0} = ? AND {1} = ?", Aef.Registration.ApiRegistrationColumns.ExtensionId, Aef.Registration.ApiRegistrationColumns.HostApplicationPackage);
            if (ContentResolver.Update(Aef.Registration.ApiRegistration.Uri, values, where, new string[] { extensionId.ToString(), hostApp.PackageName }) == 0)
            {
                Insert(Aef.Registration.ApiRegistration.Uri, values);
            }
        }

        /// <summary>
        /// Inserts each source, or updates the one with its extension specific id.
        /// </summary>
        private void RegisterSources(RegistrationInformation info)
        {
            foreach (ContentValues source in info.SourceRegistrationConfigurations)
            {
                long sourceId = NotificationUtil.GetSourceId(this, source.GetAsString(Aef.Notification.SourceColumns.ExtensionSpecificId));
                if (sourceId == NotificationUtil.InvalidID)
                {
                    Insert(Aef.Notification.Source.Uri, source);
                }
                else
                {
                    ContentResolver.Update(Aef.Notification.Source.Uri, source, Aef.Notification.SourceColumns.Id + " = ?", new string[] { sourceId.ToString() });
                }
            }
        }

        private Uri Insert(Uri uri, ContentValues values)
        {
            Uri inserted = ContentResolver.Insert(uri, values);
            if (inserted == null)
            {
                throw new InvalidOperationException("Failed to insert into " + uri);
            }
            return inserted;
        }
    }
}
