/*
 * Wraps one accessory sensor and streams its readings to a single handler. A Register method
 * stores the handler, rate and interrupt mode, opens a local server socket named after the host
 * package and sensor type, and starts a thread that accepts one connection and decodes records
 * from it. It then broadcasts a start request to the host application. UnregisterHandler clears
 * the handler, closes the sockets, interrupts the thread and broadcasts a stop request. Handlers
 * run on the reader thread, not on the caller's thread.
 */
using System;
using System.Threading;
using Android.Content;
using Android.Net;

namespace SmartExtensionCS.Utils.Sensor
{
    public class AccessorySensor
    {
        /// <summary>
        /// This holds one handler at a time: registration assigns it, replacing any earlier handler
        /// rather than adding to it.
        /// </summary>
        protected event EventHandler<AccessorySensorEventArgs> OnSensored;
        private LocalServerSocket sock_;
        private LocalSocket client_;
        protected Thread thread_;

        public Context Context { get; protected set; }
        public string HostApplicationName { get; protected set; }
        public int SensorId { get; protected set; }
        public AccessorySensorType Type { get; protected set; }
        public bool IsInterruptModeSupported { get; protected set; }
        public string Name { get; protected set; }
        public int Resolution { get; protected set; }
        public int MinimumDelay { get; protected set; }
        public int MaximumRange { get; protected set; }

        public string SocketName { get; protected set; }
        public Aef.Sensor.SensorRates SensorRate { get; protected set; }
        public Aef.Sensor.InterruptMode InterruptMode { get; protected set; }

        public AccessorySensor(Context context, string hostAppPackagename, int sensorid, AccessorySensorType type, bool isInterruptSupported, string name, int resolution, int minimumDelay, int maximumRange)
        {
            Context = context;
            HostApplicationName = hostAppPackagename;
            SensorId = sensorid;
            Type = type;
            IsInterruptModeSupported = isInterruptSupported;
            Name = name;
            Resolution = resolution;
            MinimumDelay = minimumDelay;
            MaximumRange = maximumRange;

            // For host package a.b and type name accel, this gives a.b.accel; the same name is
            // sent to the host in the start intent.
            SocketName = string.Format("{0}.{1}", HostApplicationName, Type.Name);
        }

        public void RegisterHandler(EventHandler<AccessorySensorEventArgs> handler, Aef.Sensor.SensorRates sensorRate, Aef.Sensor.InterruptMode interruptMode)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            OnSensored = handler;

            SensorRate = sensorRate;
            InterruptMode = interruptMode;

            // Any failure in OpenSocket is logged in debug builds and rethrown to this caller.
            OpenSocket();
        }

        public void RegisterInterruptHandler(EventHandler<AccessorySensorEventArgs> handler)
        {
            if (!IsInterruptModeSupported)
            {
                throw new InvalidOperationException("Interrupt mode not supported");
            }
            // Interrupt registration always uses the Normal rate.
            RegisterHandler(handler, Aef.Sensor.SensorRates.Normal, Aef.Sensor.InterruptMode.Enabled);
        }

        public void RegisterFixedRateHandler(EventHandler<AccessorySensorEventArgs> handler, Aef.Sensor.SensorRates sensorRate)
        {
            RegisterHandler(handler, sensorRate, Aef.Sensor.InterruptMode.Diabled);
        }

        /// <summary>
        /// Detaches the handler, closes the socket and reader thread, and tells the host to stop.
        /// </summary>
        public void UnregisterHandler()
        {
            OnSensored = null;
            CloseSocket();
        }

        private void OpenSocket()
        {
            try
            {
                // A socket from an earlier registration still holds the name, so it is closed
                // first, with its reader thread; at most one thread is tracked.
                if (sock_ != null)
                {
                    CloseSocket();
                }
                // The socket is bound before the start intent is broadcast, so the name already
                // exists when the host receives it.
                sock_ = new LocalServerSocket(SocketName);
                thread_ = new Thread(ServerThread);
                thread_.Start();
                SendSensorStartListeningIntent();
            }
            catch (Exception e)
            {
                if (Dbg.DEBUG)
                {
                    Dbg.Error(e.Message);
                }
                throw e;
            }
        }

        private void CloseSocket()
        {
            if (sock_ != null)
            {
                try
                {
                    // If Close throws, sock_ stays set and the client socket stays open; the error
                    // is only logged.
                    sock_.Close();
                    sock_ = null;
                    if (client_ != null)
                    {
                        client_.Close();
                        client_ = null;
                    }
                }
                catch (Exception e)
                {
                    if (Dbg.DEBUG)
                    {
                        Dbg.Error(e.ToString());
                    }
                }
            }

            // The thread is interrupted and dropped without waiting for it to finish.
            if (thread_ != null)
            {
                thread_.Interrupt();
                thread_ = null;
            }

            // The stop intent is sent even when no socket was open.
            SendSensorStopListeningIntent();
        }

        private void SendSensorStartListeningIntent()
        {
            var sendIntent = new Intent(Aef.Sensor.Intents.SensorRegisterListenerIntent);
            sendIntent.PutExtra(Aef.Sensor.Intents.ExtraSensorId, SensorId);
            sendIntent.PutExtra(Aef.Sensor.Intents.ExtraSensorLocalServerSocketName, SocketName);
            sendIntent.PutExtra(Aef.Sensor.Intents.ExtraSensorRequestedRate, (int)SensorRate);
            sendIntent.PutExtra(Aef.Sensor.Intents.ExtraSensorInterruptMode, (int)InterruptMode);
            SendToHostApp(sendIntent);
        }

        private void SendSensorStopListeningIntent()
        {
            var sendIntent = new Intent(Aef.Sensor.Intents.SensorUnregisterListenerIntent);
            sendIntent.PutExtra(Aef.Sensor.Intents.ExtraSensorId, SensorId);
            SendToHostApp(sendIntent);
        }

        /// <summary>
        /// Adds this package's name as an extra, limits delivery to the host package, and requires
        /// receivers to hold HostAppPermission.
        /// </summary>
        private void SendToHostApp(Intent intent)
        {
            intent.PutExtra(Aef.Control.Intents.ExtraAeaPackageName, Context.PackageName);
            intent.SetPackage(HostApplicationName);
            Context.SendBroadcast(intent, Aef.Registration.HostAppPermission);
        }

        private void ServerThread()
        {
            try
            {
                // Blocks until the host connects; only this first connection is read.
                client_ = sock_.Accept();
                var stream = client_.InputStream;
                // The loop runs until a read or call throws, for example at the end of the stream,
                // on an invalid count, or once CloseSocket has set thread_ to null.
                while (thread_.IsAlive)
                {
                    AccessorySensorEventArgs data = DecodeSensorData(stream);
                    // Decoded data is dropped while no handler is registered.
                    var handler = OnSensored;
                    if (handler != null)
                    {
                        // The handler runs on this reader thread, so a slow handler delays the
                        // next read.
                        handler(this, data);
                    }
                }
            }
            catch (Exception e)
            {
                if (Dbg.DEBUG)
                {
                    Dbg.Error(e.ToString());
                }
            }
        }

        /// <summary>
        /// One record is a 32-bit sensor id, a 64-bit timestamp, a 32-bit value count, then that
        /// many 32-bit floats, read with BinaryReader's little-endian order. The end of the stream
        /// throws, which ends the reader thread.
        /// </summary>
        private AccessorySensorEventArgs DecodeSensorData(System.IO.Stream istream)
        {
            // A new BinaryReader is made per record and never disposed, so the underlying stream
            // stays open between records.
            var reader = new System.IO.BinaryReader(istream);
            var sensorId = reader.ReadInt32();
            var timestamp = reader.ReadInt64();

            var valuesLength = reader.ReadInt32();
            // A negative count is rejected; a count of 3 reads 12 more bytes, so that record is 28
            // bytes long.
            if (valuesLength < 0)
            {
                throw new FormatException("Invalid sensor value count");
            }
            var values = new System.Collections.Generic.List<float>();
            for (int i = 0; i < valuesLength; i++)
            {
                values.Add(reader.ReadSingle());
            }
            return new AccessorySensorEventArgs(sensorId, timestamp, values.ToArray());
        }
    }
}
