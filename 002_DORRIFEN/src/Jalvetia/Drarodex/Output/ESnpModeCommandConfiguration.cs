/*
 * Defines three uint-backed mode command settings: disable is 0, double sip is 1 and double puff
 * is 2.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ESnpModeCommandConfiguration : uint
	{
		EE_SNP_MCC_DISABLE,
		EE_SNP_MCC_DOUBLE_SIP,
		EE_SNP_MCC_DOUBLE_PUFF
	}
}
