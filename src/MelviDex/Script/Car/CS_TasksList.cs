/// <summary>
/// A task type enum whose PASSRGR member takes CS_Task.PASSAGER's constant value.
/// </summary>
public class CS_TasksList
{
	public enum TaskType { PASSRGR = CS_Task.PASSAGER };
}
