/*
 * Maps selected Spine methods, property accessors and public fields into ILRuntime, so interpreted
 * scripts reach them through direct stubs instead of reflection. Each Register resolves members by
 * name and exact parameter types on one Spine type and hands each to the AppDomain with a named
 * static stub. Method stubs read the stack from the top down, last argument first and instance
 * last, and free each slot after converting it. They then call the real member and either push its
 * result into the lowest consumed slot or return that slot as the new top. Field bindings pair
 * boxed getter and setter delegates with routines that copy a value to, or assign it from, a stack
 * slot.
 */
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ILRuntime.Runtime.Generated
{
    partial class Spine_Animation_Binding
    {
        static CLRRedirectionDelegate durationRedirection;

        public Spine_Animation_Binding()
        {
        }
        /// <summary>
        /// Maps the Duration property getter to get_Duration_0, addressing it by its accessor name
        /// get_Duration with no parameters.
        /// </summary>
        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Public with both Static and Instance lets one flag set serve every lookup.
            // DeclaredOnly excludes members inherited from base classes, so GetMethod returns null
            // for a member defined only on a base type.
            BindingFlags flag = BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Instance;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::Spine.Animation);
            args = new Type[] { };
            method = type.GetMethod("get_Duration", flag, null, args, null);
            // Once registered, the interpreter calls the stub instead of invoking the CLR method
            // through reflection.
            app.RegisterCLRMethodRedirection(method, get_Duration_0);
        }
    }
    partial class Spine_AnimationState_Binding
    {
        static CLRRedirectionDelegate clearTracksRedirection;
        static CLRRedirectionDelegate setAnimationRedirection;
        static CLRRedirectionDelegate clearTrackRedirection;

        public Spine_AnimationState_Binding()
        {
        }
        /// <summary>
        /// Registers three AnimationState members. Each args array must match the exact parameter
        /// list, which is how overloads with the same name are told apart.
        /// </summary>
        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Instance;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::Spine.AnimationState);
            args = new Type[] { };
            method = type.GetMethod("ClearTracks", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ClearTracks_0);
            // Only the (int, string, bool) overload of SetAnimation is looked up here, so any
            // other SetAnimation overload is not redirected by this entry.
            args = new Type[] { typeof(global::System.Int32), typeof(global::System.String), typeof(global::System.Boolean) };
            method = type.GetMethod("SetAnimation", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetAnimation_1);
            args = new Type[] { typeof(global::System.Int32) };
            method = type.GetMethod("ClearTrack", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ClearTrack_2);
        }

        /// <summary>
        /// Stub for the parameterless, void ClearTracks, where only the instance sits on the stack.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* ClearTracks_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // The instance is the one slot consumed, so the top after the call is esp - 1.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            global::Spine.AnimationState instance_of_this_method = (global::Spine.AnimationState)typeof(global::Spine.AnimationState).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // The slot is released right after reading and before the call, so it is clear when
            // __ret reuses it.
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.ClearTracks();

            // No value is pushed. Returning __ret simply drops the instance slot from the stack.
            return __ret;
        }



    }
    class Spine_Skeleton_Binding
    {
        static CLRRedirectionDelegate setToSetupPoseRedirection;

        public Spine_Skeleton_Binding()
        {
        }
        /// <summary>
        /// Uses the same single-lookup pattern for Skeleton.SetToSetupPose, a parameterless void
        /// method.
        /// </summary>
        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Instance;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::Spine.Skeleton);
            args = new Type[] { };
            method = type.GetMethod("SetToSetupPose", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetToSetupPose_0);
        }

        /// <summary>
        /// Has the same shape as ClearTracks_0: it reads the Skeleton at esp - 1, frees it, calls
        /// SetToSetupPose and returns esp - 1 as the new top.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* SetToSetupPose_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            global::Spine.Skeleton instance_of_this_method = (global::Spine.Skeleton)typeof(global::Spine.Skeleton).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.SetToSetupPose();

            return __ret;
        }



    }
    class Spine_SkeletonData_Binding
    {
        static CLRRedirectionDelegate findAnimationRedirection;

        public Spine_SkeletonData_Binding()
        {
        }
        /// <summary>
        /// FindAnimation is matched on its single string parameter.
        /// </summary>
        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Instance;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::Spine.SkeletonData);
            args = new Type[] { typeof(global::System.String) };
            method = type.GetMethod("FindAnimation", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, FindAnimation_0);
        }

        /// <summary>
        /// Two-slot stub. The stack holds the SkeletonData instance below the name argument, so
        /// values are read from the top down.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* FindAnimation_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // Example: with the instance at esp - 2 and the name at esp - 1, __ret is esp - 2. The
            // result overwrites the instance slot, and the stack shrinks by one.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);


            // The last argument pushed is the first read. CheckCLRTypes converts the raw stack
            // value to string before the cast.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.String @animationName = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The instance comes from the deepest slot of the call.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            global::Spine.SkeletonData instance_of_this_method = (global::Spine.SkeletonData)typeof(global::Spine.SkeletonData).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.FindAnimation(@animationName);
            // Whatever FindAnimation returns is written into the __ret slot for the calling
            // script.
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
    partial class Spine_Unity_SkeletonAnimation_Binding
    {
        static CLRRedirectionDelegate animationStateRedirection;
        static CLRRedirectionDelegate getAnimationNameRedirection;
        static CLRRedirectionDelegate setAnimationNameRedirection;
        /// <summary>
        /// These four delegate slots cover the two ways ILRuntime reaches a field: boxed get and
        /// set through object, and direct copy to or assign from the interpreter stack.
        /// </summary>
        static CLRFieldGetterDelegate timeScaleGetter;
        static CLRFieldSetterDelegate timeScaleSetter;
        static CLRFieldBindingDelegate timeScaleCopyToStack;
        static CLRFieldBindingDelegate timeScaleAssignFromStack;

        public Spine_Unity_SkeletonAnimation_Binding()
        {
        }
        /// <summary>
        /// Redirects the AnimationState getter and the AnimationName getter and setter, then binds
        /// the public timeScale field.
        /// </summary>
        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Instance;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::Spine.Unity.SkeletonAnimation);
            args = new Type[] { };
            // Property accessors are found by their compiled names, get_X and set_X, because the
            // lookup goes through GetMethod rather than GetProperty.
            method = type.GetMethod("get_AnimationState", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_AnimationState_0);
            args = new Type[] { };
            method = type.GetMethod("get_AnimationName", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_AnimationName_1);
            args = new Type[] { typeof(global::System.String) };
            method = type.GetMethod("set_AnimationName", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_AnimationName_2);

            // GetField uses the same flags, so timeScale must be a public field declared on
            // SkeletonAnimation itself for the lookup to succeed.
            field = type.GetField("timeScale", flag);
            app.RegisterCLRFieldGetter(field, get_timeScale_0);
            app.RegisterCLRFieldSetter(field, set_timeScale_0);
            // The copy and assign pair lets the interpreter move the value straight between the
            // object and its stack, without the boxed getter and setter.
            app.RegisterCLRFieldBinding(field, CopyToStack_timeScale_0, AssignFromStack_timeScale_0);

        }

        /// <summary>
        /// One-slot getter stub: the property value replaces the instance at esp - 1.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* get_AnimationState_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            global::Spine.Unity.SkeletonAnimation instance_of_this_method = (global::Spine.Unity.SkeletonAnimation)typeof(global::Spine.Unity.SkeletonAnimation).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.AnimationState;
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Works like get_AnimationState_0 but pushes the AnimationName string.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* get_AnimationName_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            global::Spine.Unity.SkeletonAnimation instance_of_this_method = (global::Spine.Unity.SkeletonAnimation)typeof(global::Spine.Unity.SkeletonAnimation).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.AnimationName;
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Setter stub for AnimationName: the instance is at esp - 2 and the new value at esp - 1.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* set_AnimationName_2(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // A setter returns nothing, so both slots are dropped and esp - 2 becomes the new top.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.String @value = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            global::Spine.Unity.SkeletonAnimation instance_of_this_method = (global::Spine.Unity.SkeletonAnimation)typeof(global::Spine.Unity.SkeletonAnimation).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The assignment runs SkeletonAnimation's own set accessor with the string read from
            // the stack.
            instance_of_this_method.AnimationName = value;

            return __ret;
        }


        /// <summary>
        /// Boxed getter: o holds the SkeletonAnimation, and the float field is returned boxed as
        /// object.
        /// </summary>
        static object get_timeScale_0(ref object o)
        {
            return ((global::Spine.Unity.SkeletonAnimation)o).timeScale;
        }

        /// <summary>
        /// The unboxing cast needs v to be exactly a boxed float. A boxed double or int throws
        /// InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        static void set_timeScale_0(ref object o, object v)
        {
            ((global::Spine.Unity.SkeletonAnimation)o).timeScale = (System.Single)v;
        }


    }
    partial class Spine_Unity_SkeletonDataAsset_Binding
    {
        static CLRRedirectionDelegate getSkeletonDataRedirection;

        public Spine_Unity_SkeletonDataAsset_Binding()
        {
        }
        /// <summary>
        /// GetSkeletonData is matched on its single bool parameter.
        /// </summary>
        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Instance;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::Spine.Unity.SkeletonDataAsset);
            args = new Type[] { typeof(global::System.Boolean) };
            method = type.GetMethod("GetSkeletonData", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetSkeletonData_0);
        }
    }
    partial class Spine_Unity_SkeletonGraphic_Binding
    {
        static CLRRedirectionDelegate animationStateRedirection;
        static CLRRedirectionDelegate skeletonDataAssetRedirection;
        static CLRRedirectionDelegate skeletonRedirection;
        static CLRRedirectionDelegate initializeRedirection;
        /// <summary>
        /// startingAnimation and startingLoop each get four delegate slots: a boxed getter and
        /// setter plus a stack copy and a stack assign.
        /// </summary>
        static CLRFieldGetterDelegate startingAnimationGetter;
        static CLRFieldSetterDelegate startingAnimationSetter;
        static CLRFieldBindingDelegate startingAnimationCopyToStack;
        static CLRFieldBindingDelegate startingAnimationAssignFromStack;
        static CLRFieldGetterDelegate startingLoopGetter;
        static CLRFieldSetterDelegate startingLoopSetter;
        static CLRFieldBindingDelegate startingLoopCopyToStack;
        static CLRFieldBindingDelegate startingLoopAssignFromStack;

        public Spine_Unity_SkeletonGraphic_Binding()
        {
        }
        /// <summary>
        /// Redirects three property getters and the Initialize(bool) method on SkeletonGraphic,
        /// then binds its startingAnimation and startingLoop fields.
        /// </summary>
        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Instance;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::Spine.Unity.SkeletonGraphic);
            args = new Type[] { };
            method = type.GetMethod("get_AnimationState", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_AnimationState_0);
            args = new Type[] { };
            method = type.GetMethod("get_SkeletonDataAsset", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_SkeletonDataAsset_1);
            args = new Type[] { };
            method = type.GetMethod("get_Skeleton", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Skeleton_2);
            // Initialize is matched on its bool parameter, so only that overload is redirected.
            args = new Type[] { typeof(global::System.Boolean) };
            method = type.GetMethod("Initialize", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Initialize_3);

            // Each field goes through all three registrations, so both boxed access and
            // stack-level access are covered.
            field = type.GetField("startingAnimation", flag);
            app.RegisterCLRFieldGetter(field, get_startingAnimation_0);
            app.RegisterCLRFieldSetter(field, set_startingAnimation_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_startingAnimation_0, AssignFromStack_startingAnimation_0);
            field = type.GetField("startingLoop", flag);
            app.RegisterCLRFieldGetter(field, get_startingLoop_1);
            app.RegisterCLRFieldSetter(field, set_startingLoop_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_startingLoop_1, AssignFromStack_startingLoop_1);

        }

        /// <summary>
        /// Same one-slot getter pattern: it reads the SkeletonGraphic at esp - 1, frees it and
        /// pushes AnimationState into that slot.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* get_AnimationState_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            global::Spine.Unity.SkeletonGraphic instance_of_this_method = (global::Spine.Unity.SkeletonGraphic)typeof(global::Spine.Unity.SkeletonGraphic).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.AnimationState;
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Pushes the SkeletonDataAsset in place of the instance.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* get_SkeletonDataAsset_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            global::Spine.Unity.SkeletonGraphic instance_of_this_method = (global::Spine.Unity.SkeletonGraphic)typeof(global::Spine.Unity.SkeletonGraphic).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.SkeletonDataAsset;
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Pushes the Skeleton in place of the instance.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* get_Skeleton_2(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            global::Spine.Unity.SkeletonGraphic instance_of_this_method = (global::Spine.Unity.SkeletonGraphic)typeof(global::Spine.Unity.SkeletonGraphic).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.Skeleton;
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }


        /// <summary>
        /// Boxed getter for the string field. No conversion is needed because a string is already a
        /// reference.
        /// </summary>
        static object get_startingAnimation_0(ref object o)
        {
            return ((global::Spine.Unity.SkeletonGraphic)o).startingAnimation;
        }

        /// <summary>
        /// Stack copy: reads the field from the object in o, pushes it at __ret and returns what
        /// PushObject returns as the new top.
        /// </summary>
        static unsafe StackObject* CopyToStack_startingAnimation_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::Spine.Unity.SkeletonGraphic)o).startingAnimation;
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Plain reference cast: a null v stores null, and a non-string v throws
        /// InvalidCastException.
        /// </summary>
        static void set_startingAnimation_0(ref object o, object v)
        {
            ((global::Spine.Unity.SkeletonGraphic)o).startingAnimation = (System.String)v;
        }
        /// <summary>
        /// Reads the new value from the given slot, converts it to string and stores it in the
        /// field. The slot pointer is returned unchanged.
        /// </summary>
        static unsafe StackObject* AssignFromStack_startingAnimation_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // CheckCLRTypes turns the raw interpreter value into the string type before the cast.
            System.String @startingAnimation = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::Spine.Unity.SkeletonGraphic)o).startingAnimation = @startingAnimation;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Returns the bool field boxed as object.
        /// </summary>
        static object get_startingLoop_1(ref object o)
        {
            return ((global::Spine.Unity.SkeletonGraphic)o).startingLoop;
        }

        /// <summary>
        /// Unboxing cast: v must be a boxed bool, and null or any other boxed type throws.
        /// </summary>
        static void set_startingLoop_1(ref object o, object v)
        {
            ((global::Spine.Unity.SkeletonGraphic)o).startingLoop = (System.Boolean)v;
        }


    }
}
