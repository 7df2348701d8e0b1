using ElnoRex;

namespace ElnoRex.Obbera350_2010
{
	class PipeConnection324
	{
		// The states of the pipe as ExtraData switches on them, each the ConnectionToPipeline it means:
		// closed after the test, or open towards the gas, the test gas or the air.
		internal const int Undefined = (int)ConnectionToPipeline.Unset;
		internal const int Closed = (int)ConnectionToPipeline.Tested;
		internal const int Opened_gas = (int)ConnectionToPipeline.DirettaInParalleloConGas;
		internal const int Opened_testgas = (int)ConnectionToPipeline.DirettaSerieConGas;
		internal const int Opened_air = (int)ConnectionToPipeline.InDirettaConAria;

		bool m_bIsTestGasAir;
		bool? m_bIsGasBubble;
		public ConnectionToPipeline Value
		{
			get
			{
				// Unless GasBubble has been set, the result stays NotConnected.
				ConnectionToPipeline toPipeline = ConnectionToPipeline.NotConnected; //if first number = -1: unclear => don't show anything
				if (m_bIsGasBubble.HasValue)
				{
					// A gas bubble of yes wins over the test gas; otherwise the test gas decides
					// between air and other calibration.
					if (m_bIsGasBubble == true && m_bIsGasBubble.HasValue)
						toPipeline = ConnectionToPipeline.Tested;
					else if (m_bIsTestGasAir)
						toPipeline = ConnectionToPipeline.AirCalibrationOfSensor;
					else
						toPipeline = ConnectionToPipeline.OtherCalibrationOfSensor;
				}
				return toPipeline;
			}
		}

		internal NoFloat TestGas
		{
			set
			{
				m_bIsTestGasAir = value.AssociateText == E_ASSOCIATE_TXT.TESTGAS_AIR;
			}
		}
		internal NoFloat GasBubble
		{
			set
			{
				m_bIsGasBubble = value.AssociateText == E_ASSOCIATE_TXT.YES_VALUE;
			}
		}
	}
}
