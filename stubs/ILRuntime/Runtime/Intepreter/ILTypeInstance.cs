// Stand-in for ILRuntime: a script object; here scripts run as compiled code, so none is made.
namespace ILRuntime.Runtime.Intepreter
{
    public class ILTypeInstance
    {
    }
}
