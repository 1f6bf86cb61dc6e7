// The flying reward of a family task: a MyDoober that can show the task's own sprite.
public class TaskDoober : MyDoober
{
}
