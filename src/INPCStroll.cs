public interface INPCStroll
{
}
