/*
 * Defines machine kinds and online status; Online is 0, so a default-initialised status reads as
 * Online.
 */
namespace MeterERP.Machine
{
    public enum MachineType
	{
		/// <summary>烤机</summary>
		Oven = 0,
		/// <summary>流量表校准器</summary>
		PRIRILIA = 1	
	}

    public enum OnlineState
	{
		/// <summary>在线</summary>
		Online = 0,
		/// <summary>离线</summary>
        Offline = 1	
    }
}
