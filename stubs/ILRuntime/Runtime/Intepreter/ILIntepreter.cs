// Stand-in for ILRuntime's interpreter: only its evaluation stack, on which a registered redirection is run.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Intepreter
{
    public unsafe class ILIntepreter : IDisposable
    {
        const int StackSize = 256;
        StackObject* stackBase;
        readonly List<object> mStack = new List<object>();

        public ILIntepreter(AppDomain domain)
        {
            AppDomain = domain;
            stackBase = (StackObject*)NativeMemory.AllocZeroed((nuint)(StackSize * sizeof(StackObject)));
        }

        ~ILIntepreter()
        {
            Dispose();
        }

        public AppDomain AppDomain { get; private set; }

        public static StackObject* Minus(StackObject* a, int b)
        {
            return a - b;
        }

        /// <summary>
        /// isBox is ignored in this stub: every non-null value, primitives included, goes into the
        /// managed list as an Object slot. ILRuntime instead stores a primitive inline in the slot
        /// unless isBox is set.
        /// </summary>
        public static StackObject* PushObject(StackObject* esp, IList<object> mStack, object obj, bool isBox = false)
        {
            if (obj == null)
            {
                esp->ObjectType = ObjectTypes.Null;
                esp->Value = -1;
            }
            else
            {
                esp->ObjectType = ObjectTypes.Object;
                esp->Value = mStack.Count;
                mStack.Add(obj);
            }
            esp->ValueLow = 0;
            return esp + 1;
        }

        public static StackObject* GetObjectAndResolveReference(StackObject* esp)
        {
            if (esp->ObjectType == ObjectTypes.StackObjectReference)
            {
                return *(StackObject**)&esp->Value;
            }
            return esp;
        }

        public void Free(StackObject* esp)
        {
            if (esp->ObjectType == ObjectTypes.Object)
            {
                int idx = esp->Value;
                if (idx == mStack.Count - 1)
                {
                    mStack.RemoveAt(idx);
                }
                else
                {
                    mStack[idx] = null;
                }
            }
            esp->ObjectType = ObjectTypes.Null;
            esp->Value = -1;
        }

        /// <summary>
        /// Runs a redirection as the interpreter would: pushes the instance (a value type by
        /// reference to its own slot) and the arguments, calls it and reads the result. A value-type
        /// instance comes back through instance with what the call wrote back.
        /// </summary>
        public object Run(CLRRedirectionDelegate func, MethodBase method, ref object instance, params object[] args)
        {
            int managedCount = mStack.Count;
            StackObject* esp = stackBase;
            StackObject* storage = null;
            bool isNewObj = method.IsConstructor;
            if (!method.IsStatic && !isNewObj)
            {
                if (method.DeclaringType.IsValueType)
                {
                    storage = esp;
                    esp = PushObject(esp, mStack, instance);
                    esp->ObjectType = ObjectTypes.StackObjectReference;
                    *(StackObject**)&esp->Value = storage;
                    esp++;
                }
                else
                {
                    esp = PushObject(esp, mStack, instance);
                }
            }
            StackObject* frame = storage != null ? storage + 1 : stackBase;
            foreach (object arg in args ?? new object[0])
            {
                esp = PushObject(esp, mStack, arg);
            }
            StackObject* ret = esp;
            try
            {
                ret = func(this, esp, mStack, new CLRMethod(method), isNewObj);
                object result = null;
                if (ret > frame)
                {
                    result = StackObject.ToObject(ret - 1, AppDomain, mStack);
                }
                if (storage != null)
                {
                    instance = StackObject.ToObject(storage, AppDomain, mStack);
                }
                return result;
            }
            finally
            {
                for (StackObject* p = stackBase; p < esp || p < ret; p++)
                {
                    p->ObjectType = ObjectTypes.Null;
                }
                while (mStack.Count > managedCount)
                {
                    mStack.RemoveAt(mStack.Count - 1);
                }
            }
        }

        public object Run(CLRRedirectionDelegate func, MethodBase method, object instance, params object[] args)
        {
            return Run(func, method, ref instance, args);
        }

        public void Dispose()
        {
            if (stackBase != null)
            {
                NativeMemory.Free(stackBase);
                stackBase = null;
            }
            GC.SuppressFinalize(this);
        }
    }
}
