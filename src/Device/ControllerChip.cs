namespace TaldaLia.Device
{
	/// <summary>
	/// Unknown comes after the ARM chips; the spelling is used as it stands. The Nrf members follow
	/// it; CommandMeltafenMonGetControllerChip never yields them.
	/// </summary>
	public enum ControllerChip { ARM_A = 0, ARM_B = 1, ARM_C = 2, ARM_D = 3, Unkown = 4, Nrf2510 = 5, Nrf2550 = 6, Nrf2555 = 7 }

	public enum BatteryType { Alkaline = 0, Lithium = 1, Unknown = 2 }

	public enum DeviceModel { Pulse = 0, Element = 1, Unknown = 2, ModelB = 3, ModelS = 4 }

	/// <summary>
	/// Init lies outside the 0..2 range of the other values.
	/// </summary>
	public enum DeviceType { Europe = 0, Usa = 1, None = 2, Init = 222 }

    public enum TesterModel { Tester_1_0 = 0, Tester_2_0 = 1, Unknown = 2 }
}
