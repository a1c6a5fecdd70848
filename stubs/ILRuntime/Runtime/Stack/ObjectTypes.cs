// Stand-in for ILRuntime: what a stack slot holds.
namespace ILRuntime.Runtime.Stack
{
    public enum ObjectTypes
    {
        Null,
        Object,
        StackObjectReference,
    }
}
