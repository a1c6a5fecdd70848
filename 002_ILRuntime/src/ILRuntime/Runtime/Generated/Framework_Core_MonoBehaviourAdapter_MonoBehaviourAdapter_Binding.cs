/*
 * Lets interpreted scripts use Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter through
 * registered stubs instead of reflection. Register redirects the getters of IsAwake and IsStart.
 * It also binds the five System.Action fields onDestroy, update, lateUpdate, awake and start.
 * Every field gets the same four hooks: a boxed getter, a boxed setter, a stub that pushes the
 * field onto the interpreter stack and a stub that stores into it from a stack slot. Register has
 * to run on the AppDomain before scripts touch these members.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class Framework_Core_MonoBehaviourAdapter_MonoBehaviourAdapter_Binding
    {
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate isAwakeRedirection;
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate isStartRedirection;
        static ILRuntime.Runtime.Enviorment.CLRFieldGetterDelegate onDestroyGetter;
        static ILRuntime.Runtime.Enviorment.CLRFieldSetterDelegate onDestroySetter;
        static ILRuntime.Runtime.Enviorment.CLRFieldBindingDelegate onDestroyCopyToStack;
        static ILRuntime.Runtime.Enviorment.CLRFieldBindingDelegate onDestroyAssignFromStack;
        static ILRuntime.Runtime.Enviorment.CLRFieldGetterDelegate updateGetter;
        static ILRuntime.Runtime.Enviorment.CLRFieldSetterDelegate updateSetter;
        static ILRuntime.Runtime.Enviorment.CLRFieldBindingDelegate updateCopyToStack;
        static ILRuntime.Runtime.Enviorment.CLRFieldBindingDelegate updateAssignFromStack;
        static ILRuntime.Runtime.Enviorment.CLRFieldGetterDelegate lateUpdateGetter;
        static ILRuntime.Runtime.Enviorment.CLRFieldSetterDelegate lateUpdateSetter;
        static ILRuntime.Runtime.Enviorment.CLRFieldBindingDelegate lateUpdateCopyToStack;
        static ILRuntime.Runtime.Enviorment.CLRFieldBindingDelegate lateUpdateAssignFromStack;
        static ILRuntime.Runtime.Enviorment.CLRFieldGetterDelegate awakeGetter;
        static ILRuntime.Runtime.Enviorment.CLRFieldSetterDelegate awakeSetter;
        static ILRuntime.Runtime.Enviorment.CLRFieldBindingDelegate awakeCopyToStack;
        static ILRuntime.Runtime.Enviorment.CLRFieldBindingDelegate awakeAssignFromStack;
        static ILRuntime.Runtime.Enviorment.CLRFieldGetterDelegate startGetter;
        static ILRuntime.Runtime.Enviorment.CLRFieldSetterDelegate startSetter;
        static ILRuntime.Runtime.Enviorment.CLRFieldBindingDelegate startCopyToStack;
        static ILRuntime.Runtime.Enviorment.CLRFieldBindingDelegate startAssignFromStack;
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits lookups to members declared on the adapter type itself.
            // Combining Public, NonPublic, Static and Instance means visibility and static or
            // instance kind do not affect the lookup.
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter);
            // An empty parameter array matches only parameterless overloads. The compiler emits a
            // property getter as a method named get_ plus the property name, so redirecting
            // get_IsAwake covers every interpreted read of IsAwake.
            args = new Type[] {  };
            method = type.GetMethod("get_IsAwake", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_IsAwake_0);
            args = new Type[] {  };
            method = type.GetMethod("get_IsStart", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_IsStart_1);

            // GetField looks up the field by name using the same flags. The getter and setter
            // handle boxed values, while the CopyToStack and AssignFromStack pair let the
            // interpreter load and store the field directly on its stack.
            field = type.GetField("onDestroy", flag);
            app.RegisterCLRFieldGetter(field, get_onDestroy_0);
            app.RegisterCLRFieldSetter(field, set_onDestroy_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_onDestroy_0, AssignFromStack_onDestroy_0);

            // Same four registrations as onDestroy, applied to the update field.
            field = type.GetField("update", flag);
            app.RegisterCLRFieldGetter(field, get_update_1);
            app.RegisterCLRFieldSetter(field, set_update_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_update_1, AssignFromStack_update_1);

            // Same four registrations, applied to lateUpdate.
            field = type.GetField("lateUpdate", flag);
            app.RegisterCLRFieldGetter(field, get_lateUpdate_2);
            app.RegisterCLRFieldSetter(field, set_lateUpdate_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_lateUpdate_2, AssignFromStack_lateUpdate_2);

            // Same four registrations, applied to awake.
            field = type.GetField("awake", flag);
            app.RegisterCLRFieldGetter(field, get_awake_3);
            app.RegisterCLRFieldSetter(field, set_awake_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_awake_3, AssignFromStack_awake_3);

            // Same four registrations, applied to start, the last of the five bound fields.
            field = type.GetField("start", flag);
            app.RegisterCLRFieldGetter(field, get_start_4);
            app.RegisterCLRFieldSetter(field, set_start_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_start_4, AssignFromStack_start_4);


        }
        /// <summary>
        /// Casts the boxed instance to the adapter and returns onDestroy as object; the value may
        /// be null. If o is not an adapter the cast throws InvalidCastException.
        /// </summary>
        static object get_onDestroy_0(ref object o)
        {
            return ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).onDestroy;
        }
        /// <summary>
        /// Pushes the delegate into the slot at __ret and returns the pointer PushObject gives
        /// back, which the interpreter treats as the new stack top.
        /// </summary>
        static StackObject* CopyToStack_onDestroy_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).onDestroy;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }        
        /// <summary>
        /// The explicit cast to System.Action throws InvalidCastException for any other delegate
        /// type. A null v clears the field.
        /// </summary>
        static void set_onDestroy_0(ref object o, object v)
        {
            ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).onDestroy = (System.Action)v;
        }
        /// <summary>
        /// Converts the slot's value to a CLR object, runs it through CheckCLRTypes for
        /// System.Action and assigns it. ptr_of_this_method is returned as it came in.
        /// </summary>
        static StackObject* AssignFromStack_onDestroy_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Action v;
            v = (System.Action)typeof(System.Action).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).onDestroy = v;
            return ptr_of_this_method;
        }
        /// <summary>
        /// Boxed getter for update, built the same way as get_onDestroy_0.
        /// </summary>
        static object get_update_1(ref object o)
        {
            return ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).update;
        }
        /// <summary>
        /// Pushes update onto the stack in the same way CopyToStack_onDestroy_0 pushes onDestroy.
        /// </summary>
        static StackObject* CopyToStack_update_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).update;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }        
        /// <summary>
        /// Stores v in update, with the same InvalidCastException rule for non-Action values.
        /// </summary>
        static void set_update_1(ref object o, object v)
        {
            ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).update = (System.Action)v;
        }
        /// <summary>
        /// Stack-to-field store for update, with the same conversion steps as
        /// AssignFromStack_onDestroy_0.
        /// </summary>
        static StackObject* AssignFromStack_update_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Action v;
            v = (System.Action)typeof(System.Action).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).update = v;
            return ptr_of_this_method;
        }
        /// <summary>
        /// Boxed getter for lateUpdate.
        /// </summary>
        static object get_lateUpdate_2(ref object o)
        {
            return ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).lateUpdate;
        }
        /// <summary>
        /// Pushes lateUpdate onto the interpreter stack at __ret.
        /// </summary>
        static StackObject* CopyToStack_lateUpdate_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).lateUpdate;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }        
        /// <summary>
        /// Boxed setter for lateUpdate; a null v clears the field.
        /// </summary>
        static void set_lateUpdate_2(ref object o, object v)
        {
            ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).lateUpdate = (System.Action)v;
        }
        /// <summary>
        /// Converts the slot value to System.Action and stores it in lateUpdate.
        /// </summary>
        static StackObject* AssignFromStack_lateUpdate_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Action v;
            v = (System.Action)typeof(System.Action).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).lateUpdate = v;
            return ptr_of_this_method;
        }
        /// <summary>
        /// Boxed getter for awake.
        /// </summary>
        static object get_awake_3(ref object o)
        {
            return ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).awake;
        }
        /// <summary>
        /// Pushes awake onto the interpreter stack at __ret.
        /// </summary>
        static StackObject* CopyToStack_awake_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).awake;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }        
        /// <summary>
        /// Boxed setter for awake, with the same cast rule as the others.
        /// </summary>
        static void set_awake_3(ref object o, object v)
        {
            ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).awake = (System.Action)v;
        }
        /// <summary>
        /// Converts the slot value to System.Action and stores it in awake.
        /// </summary>
        static StackObject* AssignFromStack_awake_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Action v;
            v = (System.Action)typeof(System.Action).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).awake = v;
            return ptr_of_this_method;
        }
        /// <summary>
        /// Boxed getter for start.
        /// </summary>
        static object get_start_4(ref object o)
        {
            return ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).start;
        }
        /// <summary>
        /// Pushes start onto the interpreter stack at __ret.
        /// </summary>
        static StackObject* CopyToStack_start_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).start;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }        
        /// <summary>
        /// Boxed setter for start.
        /// </summary>
        static void set_start_4(ref object o, object v)
        {
            ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).start = (System.Action)v;
        }
        /// <summary>
        /// Converts the slot value to System.Action and stores it in start, returning the same slot
        /// pointer it received.
        /// </summary>
        static StackObject* AssignFromStack_start_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Action v;
            v = (System.Action)typeof(System.Action).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)o).start = v;
            return ptr_of_this_method;
        }
    }
}
