using System.Collections.Generic;

namespace ElnoRex.Obbera350_2010
{
    #region ParticleOnline
	internal class ParticleOnline : Online
	{
		private MeasProg m_measprog;

		public ParticleOnline(Settings settings, Configuration configuration) : base(settings, configuration)
		{
			m_measprog = new MeasProg(settings);
			OnlineValuesFreshAir = true;
		}

		public override void Start()
		{
			// Connection is checked before taking the device lock, so a lost link fails before any
			// state changes.
			m_settings.CheckConnection();
            lock (m_settings.Device)
			{
				m_settings.Device.OnLogMessage(Obbera.Base.Log.LogType.Error, 123, "active measprog: " + m_measprog.Active);

				IsActive = true;
				// Zeroing is reported as already complete, so callers do not wait for a zeroing
				// phase.
				PercentZeroingPassed = 1;
			}
		}

		public override void Stop()
		{
			// Only the device mode is reset; the running measurement program ends on its own at
			// cycle end.
			m_settings.SetDeviceMode(E_DEVICE_MODE.NORMAL);
			// it looks like there is no method to stop a MeasProg (the measprog itself should stop by end of cycle time)
		}

		public override bool IsOnlineReady()
		{
			// calling SetDeviceMode is enough, no additional exception has to be thrown if device mode is not switchable
			m_settings.SetDeviceMode(E_DEVICE_MODE.NORMAL);
			return true;
		}

		public override string[] ReadOnlineConfiguration()
		{
			// Device must be in NORMAL mode before the base reads the channel configuration.
			m_settings.SetDeviceMode(E_DEVICE_MODE.NORMAL);
			return base.ReadOnlineConfiguration();
		}

		protected override void AddCalculatedChannelsToOnlineConfiguration(List<string> channelList)
		{
            // Tab 324 doesn't need any calculated values
		}

        protected override void AddCalculatedOnlineValues(List<string> channelList, string strDilutionFactor)
		{
			// Called during value reads only to keep the device in NORMAL mode; no channels are
			// added.
			m_settings.SetDeviceMode(E_DEVICE_MODE.NORMAL);
            // Tab 324 doesn't need any calculated values
		}

		protected override void SetOnlineMeasType()
		{
			// has no effect
		}

		protected override bool IsWrongMeasurementTypeForOnlineMeasurement()
		{
			// Any measurement type is accepted for online measurement.
			return false;
		}
	}
#endregion ParticleOnline
}
