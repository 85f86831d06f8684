/*
 * Defines eight uint-backed predefined scan orders numbered 0 to 7.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EPredefinedScanOrder : uint
	{
		/// <summary>
		/// Each value is step*4 + direction*2 + sequence, using the indexes of the scan order step,
		/// direction and sequence enums. For example, 2-step, 8-direction, counter-clockwise gives
		/// 4 + 2 + 1 = 7.
		/// </summary>
		EE_PSO_1_STEP_4_DIRECTION_CLOCKWISE,
		EE_PSO_1_STEP_4_DIRECTION_COUNTER_CLOCKWISE,
		EE_PSO_1_STEP_8_DIRECTION_CLOCKWISE,
		EE_PSO_1_STEP_8_DIRECTION_COUNTER_CLOCKWISE,
		EE_PSO_2_STEP_4_DIRECTION_CLOCKWISE,
		EE_PSO_2_STEP_4_DIRECTION_COUNTER_CLOCKWISE,
		EE_PSO_2_STEP_8_DIRECTION_CLOCKWISE,
		EE_PSO_2_STEP_8_DIRECTION_COUNTER_CLOCKWISE
	}
}
