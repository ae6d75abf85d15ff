/*
 * Priority levels, implicitly numbered from Lowest as 0 up to Highest as 6.
 */
namespace TaldaLia.Scheduling.Tasks
{
	public enum TaskPriorities { Lowest, VeryLow, Low, Medium, High, VeryHigh, Highest }
}
