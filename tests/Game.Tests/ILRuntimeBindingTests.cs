/*
 * Runs NotifyData<int>.Value's setter and then its getter through ILRuntime's interpreter, using
 * the redirection the AppDomain returns for each accessor once CLRBindings.Initialize has run. It
 * checks that the value set reaches the boxed struct passed by ref and that OnDataChange fires
 * with it.
 */
using System.Reflection;
using Framework.Data;
using ILRuntime.Runtime.Generated;
using ILRuntime.Runtime.Intepreter;
using Xunit;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace Game.Tests
{
    public class ILRuntimeBindingTests
    {
        [Fact]
        public void NotifyDataValueSetterRunsOnTheStackAndWritesTheStructBack()
        {
            AppDomain app = new AppDomain();
            CLRBindings.Initialize(app);
            PropertyInfo value = typeof(NotifyData<int>).GetProperty("Value");
            int seen = 0;
            NotifyData<int> start = new NotifyData<int>();
            start.OnDataChange = v => seen = v;
            // The same box goes by ref to both runs, so the getter reads what the setter wrote
            // back.
            object data = start;

            using (ILIntepreter intp = new ILIntepreter(app))
            {
                intp.Run(app.GetRedirection(value.SetMethod), value.SetMethod, ref data, 7);
                Assert.Equal(7, intp.Run(app.GetRedirection(value.GetMethod), value.GetMethod, ref data));
            }
            Assert.Equal(7, ((NotifyData<int>)data).Value);
            Assert.Equal(7, seen);
        }
    }
}
