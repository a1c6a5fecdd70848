/*
 * Lets interpreted scripts call Framework.Core.ModuleManager's module methods and read or write
 * its OnSceneModuleLoadStart and OnSceneModuleLoadEnd System.Action fields without going through
 * reflection. Register must run on an AppDomain before scripts use these members. It finds each
 * method by name and exact parameter types, and each field by name, then registers static stubs
 * with the domain. Each method stub takes the instance and arguments off the interpreter stack,
 * frees those slots, makes the real call and returns the new stack top. Each field has a boxed
 * getter and setter, plus a pair that copies the value to or from a stack slot.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class Framework_Core_ModuleManager_Binding
    {
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate closeModuleRedirection;
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate isModuleOpenRedirection;
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate loadModuleRedirection;
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate openModuleRedirection;
        static ILRuntime.Runtime.Enviorment.CLRFieldGetterDelegate loadStartGetter;
        static ILRuntime.Runtime.Enviorment.CLRFieldSetterDelegate loadStartSetter;
        static ILRuntime.Runtime.Enviorment.CLRFieldBindingDelegate loadStartCopyToStack;
        static ILRuntime.Runtime.Enviorment.CLRFieldBindingDelegate loadStartAssignFromStack;
        static ILRuntime.Runtime.Enviorment.CLRFieldGetterDelegate loadEndGetter;
        static ILRuntime.Runtime.Enviorment.CLRFieldSetterDelegate loadEndSetter;
        static ILRuntime.Runtime.Enviorment.CLRFieldBindingDelegate loadEndCopyToStack;
        static ILRuntime.Runtime.Enviorment.CLRFieldBindingDelegate loadEndAssignFromStack;
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly keeps inherited members from matching. Static and Instance together
            // with Public and NonPublic mean a lookup succeeds whatever the member's visibility or
            // kind.
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(Framework.Core.ModuleManager);
            // The exact parameter array picks the (string, Bundle) overload. If no method matches
            // it exactly, GetMethod returns null.
            args = new Type[] { typeof(System.String), typeof(Framework.Core.Bundle) };
            method = type.GetMethod("CloseModule", flag, null, args, null);
            // From here on, an interpreted call to CloseModule runs CloseModule_0 on the
            // interpreter stack instead of being invoked by reflection.
            app.RegisterCLRMethodRedirection(method, CloseModule_0);
            args = new Type[] { typeof(System.String) };
            method = type.GetMethod("IsModuleOpen", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, IsModuleOpen_1);
            args = new Type[] { typeof(System.String), typeof(Framework.Core.Bundle) };
            method = type.GetMethod("LoadModule", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, LoadModule_2);
            args = new Type[] { typeof(System.String), typeof(Framework.Core.Bundle) };
            method = type.GetMethod("OpenModule", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, OpenModule_3);

            // The field gets four hooks: a getter and setter that work on boxed objects, and a
            // binding pair the interpreter uses to load the field onto a stack slot or store into
            // it from one.
            field = type.GetField("OnSceneModuleLoadStart", flag);
            app.RegisterCLRFieldGetter(field, get_OnSceneModuleLoadStart_0);
            app.RegisterCLRFieldSetter(field, set_OnSceneModuleLoadStart_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnSceneModuleLoadStart_0, AssignFromStack_OnSceneModuleLoadStart_0);

            field = type.GetField("OnSceneModuleLoadEnd", flag);
            app.RegisterCLRFieldGetter(field, get_OnSceneModuleLoadEnd_1);
            app.RegisterCLRFieldSetter(field, set_OnSceneModuleLoadEnd_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnSceneModuleLoadEnd_1, AssignFromStack_OnSceneModuleLoadEnd_1);


        }


        /// <summary>
        /// The caller pushes `this` first and the arguments left to right, so esp-3 holds the
        /// instance, esp-2 holds moduleName and esp-1 holds unloadAtlas.
        /// </summary>
        static StackObject* CloseModule_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The method returns void, so nothing is written here. Returning esp-3 pops all three
            // slots and leaves the stack as it was before the caller pushed them.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            // Arguments are read last-first, and each slot is freed right after its value has been
            // turned into a CLR object. The local variable keeps that object alive after its slot
            // is released.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            Framework.Core.Bundle @unloadAtlas = (Framework.Core.Bundle)typeof(Framework.Core.Bundle).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            System.String @moduleName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // The instance is taken last, from the lowest slot. If it is null, the call below
            // throws NullReferenceException.
            Framework.Core.ModuleManager instance_of_this_method = (Framework.Core.ModuleManager)typeof(Framework.Core.ModuleManager).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            instance_of_this_method.CloseModule(@moduleName, @unloadAtlas);

            return __ret;
        }

        /// <summary>
        /// Uses the same three-slot layout as CloseModule_0: the instance at esp-3, name at esp-2
        /// and bundle at esp-1. It likewise returns esp-3 because LoadModule returns nothing.
        /// </summary>
        static StackObject* LoadModule_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            Framework.Core.Bundle @bundle = (Framework.Core.Bundle)typeof(Framework.Core.Bundle).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            System.String @name = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            Framework.Core.ModuleManager instance_of_this_method = (Framework.Core.ModuleManager)typeof(Framework.Core.ModuleManager).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            instance_of_this_method.LoadModule(@name, @bundle);

            return __ret;
        }

        /// <summary>
        /// Same layout and slot freeing as LoadModule_2. Only the target method differs.
        /// </summary>
        static StackObject* OpenModule_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            Framework.Core.Bundle @bundle = (Framework.Core.Bundle)typeof(Framework.Core.Bundle).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            System.String @name = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            Framework.Core.ModuleManager instance_of_this_method = (Framework.Core.ModuleManager)typeof(Framework.Core.ModuleManager).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            instance_of_this_method.OpenModule(@name, @bundle);

            return __ret;
        }

        /// <summary>
        /// Boxed getter: it casts o to ModuleManager and returns the current delegate, which may be
        /// null.
        /// </summary>
        static object get_OnSceneModuleLoadStart_0(ref object o)
        {
            return ((Framework.Core.ModuleManager)o).OnSceneModuleLoadStart;
        }
        /// <summary>
        /// Writes the delegate into the slot at __ret and returns whatever PushObject returns as
        /// the new stack top.
        /// </summary>
        static StackObject* CopyToStack_OnSceneModuleLoadStart_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((Framework.Core.ModuleManager)o).OnSceneModuleLoadStart;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }        
        /// <summary>
        /// The explicit cast throws InvalidCastException if v is another delegate type. A null v is
        /// stored as null.
        /// </summary>
        static void set_OnSceneModuleLoadStart_0(ref object o, object v)
        {
            ((Framework.Core.ModuleManager)o).OnSceneModuleLoadStart = (System.Action)v;
        }
        /// <summary>
        /// Reads the slot with ToObject, converts it to System.Action with CheckCLRTypes and stores
        /// it. The slot pointer is returned unchanged.
        /// </summary>
        static StackObject* AssignFromStack_OnSceneModuleLoadStart_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Action v;
            v = (System.Action)typeof(System.Action).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((Framework.Core.ModuleManager)o).OnSceneModuleLoadStart = v;
            return ptr_of_this_method;
        }
        /// <summary>
        /// The four OnSceneModuleLoadEnd hooks mirror the OnSceneModuleLoadStart ones. Only the
        /// field they touch is different.
        /// </summary>
        static object get_OnSceneModuleLoadEnd_1(ref object o)
        {
            return ((Framework.Core.ModuleManager)o).OnSceneModuleLoadEnd;
        }
        static StackObject* CopyToStack_OnSceneModuleLoadEnd_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((Framework.Core.ModuleManager)o).OnSceneModuleLoadEnd;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }        
        static void set_OnSceneModuleLoadEnd_1(ref object o, object v)
        {
            ((Framework.Core.ModuleManager)o).OnSceneModuleLoadEnd = (System.Action)v;
        }
        /// <summary>
        /// Same conversion as AssignFromStack_OnSceneModuleLoadStart_0, but it writes
        /// OnSceneModuleLoadEnd.
        /// </summary>
        static StackObject* AssignFromStack_OnSceneModuleLoadEnd_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Action v;
            v = (System.Action)typeof(System.Action).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((Framework.Core.ModuleManager)o).OnSceneModuleLoadEnd = v;
            return ptr_of_this_method;
        }
    }
}
