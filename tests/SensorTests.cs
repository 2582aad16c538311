/*
 * Checks the accessory sensor library against a simulated watch host: sensor rows inserted through
 * the phone's content provider are read back as an AccessorySensor, a handler is registered, and
 * the readings the host streams over a local socket are collected in order. Registration, refusal
 * of interrupt mode, repeated registration and a malformed socket record are each exercised on a
 * fresh TestPhone, so no test sees another's rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Net;
using ExtensionExample;
using Hosts;
using SmartExtensionCS.Utils.Registration;
using SmartExtensionCS.Utils.Sensor;
using Xunit;
using Aef = SmartExtensionCS.Aef;

namespace Tests
{
	/// <summary>Each test has its own sensor type name, so its own socket name.</summary>
	public class SensorTests
	{
		/// <summary>
		/// Two readings with different value counts (three, then two), so the tests show that each
		/// record carries its own length.
		/// </summary>
		static readonly (long, float[])[] Readings = { (1000L, new[] { 0.1f, 0.2f, 9.8f }), (1100L, new[] { 0.3f, 9.7f }) };

		/// <summary>The host's rows for one sensor, read back as the library sees them.</summary>
		static AccessorySensor Sensor(TestPhone phone, string type, int sensorId, bool interrupt)
		{
			// One host, one device, one sensor type and one sensor per phone, so index [0] at
			// every level below finds exactly this sensor.
			long host = phone.Insert(Aef.Registration.HostApp.Uri, "packageName", WatchHost.PackageName, "widgetApiVersion", 1, "controlApiVersion", 0, "sensorApiVersion", 1);
			long device = phone.Insert(Aef.Registration.Device.Uri, "hostAppId", host, "widgetImageWidtht", 128, "widgetImageHeight", 110, "vibrator", 1, "accessory_connected", 1);
			long typeId = phone.Insert(Aef.Registration.SensorType.Uri, "type", type, "delicate_data", 0);
			phone.Insert(Aef.Registration.Sensor.Uri, "deviceId", device, "sensorTypeId", typeId, "sensorId", sensorId, "name", "Sensor " + type,
				"resolution", 2, "minimumDelay", 10, "maximumRange", 20, "sensorInterrupt", interrupt ? 1 : 0);
			return HostApplicationInfo.GetHostApplications(phone.App)[0].Devices[0].Sensors[0];
		}

		/// <summary>Registers a fixed-rate handler; the readings once count have arrived, or those of 10 s.</summary>
		static List<string> Read(AccessorySensor sensor, int count)
		{
			var got = new List<string>();
			var arrived = new SemaphoreSlim(0);
			sensor.RegisterFixedRateHandler((s, e) =>
			{
				// The handler runs off the test thread, hence the lock; values use the invariant
				// culture so 0.1 prints as "0.1" whatever the machine culture.
				lock (got) got.Add($"{e.SensorId} {e.TimeStamp} {string.Join(" ", e.Values.Select(v => v.ToString(CultureInfo.InvariantCulture)))}");
				arrived.Release();
			}, Aef.Sensor.SensorRates.Normal);
			// Stops after count releases or at the first 10 s wait that times out; i < count is
			// tested first, so no extra wait happens once count readings have arrived.
			for (int i = 0; i < count && arrived.Wait(TimeSpan.FromSeconds(10)); i++) { }
			// Returns a copy so readings arriving after the loop cannot change what the caller
			// asserts on.
			lock (got) return got.ToList();
		}

		[Fact]
		public void AFixedRateHandlerGetsTheHostsReadingsInOrder()
		{
			using var phone = new TestPhone(typeof(ExampleService));
			var sensor = Sensor(phone, "SensorJob", 3, interrupt: true);
			// The sensor's properties must match the inserted columns: id 3, type, interrupt flag,
			// name, resolution 2, minimum delay 10, maximum range 20.
			Assert.Equal((3, "SensorJob", true, "Sensor SensorJob", 2, 10, 20),
				(sensor.SensorId, sensor.Type.Name, sensor.IsInterruptModeSupported, sensor.Name, sensor.Resolution, sensor.MinimumDelay, sensor.MaximumRange));
			phone.Host.SetSensorReadings(3, Readings);

			var got = Read(sensor, 2);
			sensor.UnregisterHandler();

			var register = phone.Host.Received[0];
			// The socket name is the host package plus "." plus the type name, which is why each
			// test uses its own type; interrupt_mode is 0 because a fixed-rate handler was
			// registered even though the sensor supports interrupts, and the Normal rate is
			// expected to go out as 3.
			Assert.Equal((WatchHostReceiver.ActionRegisterListener, 3, WatchHost.PackageName + ".SensorJob", 3, 0),
				(register.Action, register.GetIntExtra("sensor_id", -1), register.GetStringExtra("local_server_socket_name"),
				register.GetIntExtra("requested_rate", -1), register.GetIntExtra("interrupt_mode", -1)));
			Assert.Equal(new[] { "3 1000 0.1 0.2 9.8", "3 1100 0.3 9.7" }, got);
		}

		[Fact]
		public void InterruptModeIsRefusedOnASensorWithoutItAndSendsNothing()
		{
			using var phone = new TestPhone(typeof(ExampleService));
			var sensor = Sensor(phone, "SensorInterrupt", 4, interrupt: false);
			// The refusal happens before any intent reaches the host, which the empty Received
			// list then confirms.
			Assert.Throws<InvalidOperationException>(() => sensor.RegisterInterruptHandler((s, e) => { }));
			Assert.Empty(phone.Host.Received);
		}

		[Fact]
		public void RegisteringAgainAfterOrWithoutUnregisterGetsReadingsAgain()
		{
			using var phone = new TestPhone(typeof(ExampleService));
			var sensor = Sensor(phone, "SensorAgain", 5, interrupt: false);
			phone.Host.SetSensorReadings(5, Readings);
			Assert.Equal(2, Read(sensor, 2).Count);
			sensor.UnregisterHandler();
			// Unregistering sends an unregister intent naming the sensor id, and it is the last
			// intent the host received.
			var stop = phone.Host.Received.Last();
			Assert.Equal((WatchHostReceiver.ActionUnregisterListener, 5), (stop.Action, stop.GetIntExtra("sensor_id", -1)));

			// After unregistering, a new registration binds the same socket name again and the
			// host's readings arrive once more.
			Assert.Equal(2, Read(sensor, 2).Count);
			// Without unregister, the earlier socket is closed and its name bound again.
			Assert.Equal(2, Read(sensor, 2).Count);
			sensor.UnregisterHandler();
		}

		[Fact]
		public void ARecordWithANegativeValueCountEndsTheReader()
		{
			// No host is installed, so the sensor is built directly and the test plays the host by
			// writing to the sensor's socket itself.
			using var phone = new TestPhone(typeof(ExampleService), withHost: false);
			var sensor = new AccessorySensor(phone.App, WatchHost.PackageName, 6, new AccessorySensorType(1, "SensorNegative", false), false, "Broken", 1, 10, 20);
			var arrived = new SemaphoreSlim(0);
			sensor.RegisterFixedRateHandler((s, e) => arrived.Release(), Aef.Sensor.SensorRates.Normal);
			var socket = new LocalSocket();
			socket.Connect(new LocalSocketAddress(sensor.SocketName));
			var writer = new BinaryWriter(socket.OutputStream);
			// Each record is sensor id, timestamp, value count, then that many floats; this first
			// record has a count of -1.
			writer.Write(6); writer.Write(1000L); writer.Write(-1);
			// A well-formed record follows, so the handler firing for it would show the reader had
			// gone on past the negative count.
			writer.Write(6); writer.Write(1100L); writer.Write(1); writer.Write(1f);
			writer.Flush();

			// Nothing arrives within 2 s, so the reader stopped at the bad record instead of
			// skipping it.
			Assert.False(arrived.Wait(TimeSpan.FromSeconds(2)));
			socket.Close();
			sensor.UnregisterHandler();
		}
	}
}
