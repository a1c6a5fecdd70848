/*
 * Binds several Spine runtime methods, one property getter and two fields so interpreted scripts
 * can drive host animation objects. The method handlers pop arguments from the top of the stack
 * down to the instance, converting each with CheckCLRTypes and freeing its slot. They then call
 * the member and either push its result into the instance's slot or return that slot as the new
 * top. The field handlers receive an already unpacked object in o and leave slot bookkeeping to
 * their caller.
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
        /// <summary>
        /// The instance is the only argument, so the float result replaces it at esp-1 and the
        /// stack depth stays the same.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* get_Duration_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            // The slot is freed before the property read; the local keeps the instance reference,
            // so releasing the slot does not affect it.
            global::Spine.Animation instance_of_this_method = (global::Spine.Animation)typeof(global::Spine.Animation).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.Duration;
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
    partial class Spine_AnimationState_Binding
    {
        /// <summary>
        /// Four slots are used: the instance at esp-4, then trackIndex, animationName and loop,
        /// with loop on top. They are read in reverse so each can be freed as soon as it is
        /// consumed.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* SetAnimation_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 4);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.Boolean @loop = (System.Boolean)typeof(System.Boolean).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            // A null string on the stack converts to a null animationName, and this handler passes
            // it on without a check.
            System.String @animationName = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 3);
            System.Int32 @trackIndex = (System.Int32)typeof(System.Int32).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 4);
            global::Spine.AnimationState instance_of_this_method = (global::Spine.AnimationState)typeof(global::Spine.AnimationState).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // Arguments are passed in declaration order even though they were read in reverse. The
            // result overwrites the instance slot at esp-4, so the call shrinks the stack by three
            // slots.
            var result_of_this_method = instance_of_this_method.SetAnimation(@trackIndex, @animationName, @loop);
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* ClearTrack_2(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // ClearTrack returns nothing, so the new stack top is esp-2, dropping both the
            // instance and the track index.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.Int32 @trackIndex = (System.Int32)typeof(System.Int32).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            global::Spine.AnimationState instance_of_this_method = (global::Spine.AnimationState)typeof(global::Spine.AnimationState).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.ClearTrack(@trackIndex);

            return __ret;
        }
    }
    partial class Spine_Unity_SkeletonAnimation_Binding
    {
        /// <summary>
        /// Field getter: o already holds the unpacked instance, so nothing is popped; the timeScale
        /// float is written at __ret and the pointer past it is returned.
        /// </summary>
        static unsafe StackObject* CopyToStack_timeScale_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::Spine.Unity.SkeletonAnimation)o).timeScale;
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Field setter: reads the float from the given slot and stores it on the instance in o.
        /// The slot is neither freed nor moved, so the same pointer goes back to the caller.
        /// </summary>
        static unsafe StackObject* AssignFromStack_timeScale_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Single @timeScale = (System.Single)typeof(System.Single).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::Spine.Unity.SkeletonAnimation)o).timeScale = @timeScale;
            return ptr_of_this_method;
        }
    }
    partial class Spine_Unity_SkeletonDataAsset_Binding
    {
        static unsafe ILRuntime.Runtime.Stack.StackObject* GetSkeletonData_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // Two slots are used, the instance at esp-2 and quiet at esp-1; the returned data
            // object takes the instance's slot.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.Boolean @quiet = (System.Boolean)typeof(System.Boolean).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            global::Spine.Unity.SkeletonDataAsset instance_of_this_method = (global::Spine.Unity.SkeletonDataAsset)typeof(global::Spine.Unity.SkeletonDataAsset).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.GetSkeletonData(@quiet);
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
    partial class Spine_Unity_SkeletonGraphic_Binding
    {
        /// <summary>
        /// The overwrite flag is read from the top slot and the instance from the one below it.
        /// Initialize returns nothing, so the stack top drops to esp-2.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* Initialize_3(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.Boolean @overwrite = (System.Boolean)typeof(System.Boolean).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            global::Spine.Unity.SkeletonGraphic instance_of_this_method = (global::Spine.Unity.SkeletonGraphic)typeof(global::Spine.Unity.SkeletonGraphic).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.Initialize(@overwrite);

            return __ret;
        }

        /// <summary>
        /// Reads startingLoop from the unpacked instance and pushes it at __ret; the returned
        /// pointer is one past the written slot.
        /// </summary>
        static unsafe StackObject* CopyToStack_startingLoop_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::Spine.Unity.SkeletonGraphic)o).startingLoop;
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Assigns the converted bool to startingLoop; the slot stays allocated and its pointer is
        /// returned unchanged.
        /// </summary>
        static unsafe StackObject* AssignFromStack_startingLoop_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Boolean @startingLoop = (System.Boolean)typeof(System.Boolean).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::Spine.Unity.SkeletonGraphic)o).startingLoop = @startingLoop;
            return ptr_of_this_method;
        }
    }
}
