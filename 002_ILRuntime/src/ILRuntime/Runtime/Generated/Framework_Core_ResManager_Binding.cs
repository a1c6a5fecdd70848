/*
 * Lets interpreted ILRuntime scripts call ResManager's generic loaders directly. Register collects
 * ResManager's public generic method definitions, closes Load over Sprite, AudioClip and
 * GameObject and LoadAsync over GameObject, then redirects each closed method to a static wrapper.
 * Each wrapper reads its arguments from the interpreter stack and frees those slots. It then calls
 * the real method on the ResManager instance and pushes the result where the instance was.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;
using CLRTypes = ILRuntime.CLR.Utils.Extensions;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe class Framework_Core_ResManager_Binding
    {
        public static void Register(AppDomain app)
        {
            MethodBase method;
            Type[] genericArgs;
            Type type = typeof(Framework.Core.ResManager);
            // Groups generic definitions by name, so overloads of Load or LoadAsync with different
            // parameters are all tried below.
            var genericMethods = new Dictionary<string, List<MethodInfo>>();
            List<MethodInfo> candidates = null;
            // GetMethods with no flags returns public methods only, which is enough because both
            // loaders are public.
            foreach (var m in type.GetMethods())
            {
                if (m.IsGenericMethodDefinition)
                {
                    if (!genericMethods.TryGetValue(m.Name, out candidates))
                    {
                        candidates = new List<MethodInfo>();
                        genericMethods[m.Name] = candidates;
                    }
                    candidates.Add(m);
                }
            }

            // Each block closes one method over one type. It stops at the first candidate whose
            // type arguments, return type and parameter types match, so only one overload per
            // closing is redirected. If no candidate matches, that closing is left unregistered.
            genericArgs = new Type[] { typeof(UnityEngine.Sprite) };
            if (genericMethods.TryGetValue("Load", out candidates))
            {
                foreach (var m in candidates)
                {
                    if (Extensions.MatchGenericParameters(m, genericArgs, typeof(UnityEngine.Sprite), new Type[] { typeof(string) }))
                    {
                        method = m.MakeGenericMethod(genericArgs);
                        // From here on, script calls to Load<Sprite> on a ResManager run Load_0
                        // instead of being resolved by reflection.
                        app.RegisterCLRMethodRedirection(method, Load_0);
                        break;
                    }
                }
            }

            genericArgs = new Type[] { typeof(UnityEngine.AudioClip) };
            if (genericMethods.TryGetValue("Load", out candidates))
            {
                foreach (var m in candidates)
                {
                    if (Extensions.MatchGenericParameters(m, genericArgs, typeof(UnityEngine.AudioClip), new Type[] { typeof(string) }))
                    {
                        method = m.MakeGenericMethod(genericArgs);
                        app.RegisterCLRMethodRedirection(method, Load_1);
                        break;
                    }
                }
            }

            genericArgs = new Type[] { typeof(UnityEngine.GameObject) };
            if (genericMethods.TryGetValue("Load", out candidates))
            {
                foreach (var m in candidates)
                {
                    if (Extensions.MatchGenericParameters(m, genericArgs, typeof(UnityEngine.GameObject), new Type[] { typeof(string) }))
                    {
                        method = m.MakeGenericMethod(genericArgs);
                        app.RegisterCLRMethodRedirection(method, Load_2);
                        break;
                    }
                }
            }

            // LoadAsync is bound only for GameObject, matching the single
            // ResourcesHolder<GameObject> binding.
            genericArgs = new Type[] { typeof(UnityEngine.GameObject) };
            if (genericMethods.TryGetValue("LoadAsync", out candidates))
            {
                foreach (var m in candidates)
                {
                    if (Extensions.MatchGenericParameters(m, genericArgs, typeof(System.Collections.IEnumerator), new Type[] { typeof(string), typeof(Framework.Core.ResourcesHolder<UnityEngine.GameObject>) }))
                    {
                        method = m.MakeGenericMethod(genericArgs);
                        app.RegisterCLRMethodRedirection(method, LoadAsync_3);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Arguments sit below __esp in call order. With two slots, fileName is at __esp - 1 and
        /// the ResManager instance at __esp - 2. The result overwrites the instance slot, leaving
        /// one value where two were.
        /// </summary>
        static StackObject* Load_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            string fileName = (string)CLRTypes.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 2);
            // A null instance passes this cast and then throws NullReferenceException at the call
            // below.
            var instance = (Framework.Core.ResManager)CLRTypes.CheckCLRTypes(typeof(Framework.Core.ResManager), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            UnityEngine.Sprite result = instance.Load<UnityEngine.Sprite>(fileName);
            // Load already turns a thrown load or a mismatched type into null, so the script
            // receives null rather than an exception.
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        /// <summary>
        /// Same stack layout as Load_0; only the type argument differs.
        /// </summary>
        static StackObject* Load_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            string fileName = (string)CLRTypes.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 2);
            var instance = (Framework.Core.ResManager)CLRTypes.CheckCLRTypes(typeof(Framework.Core.ResManager), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            UnityEngine.AudioClip result = instance.Load<UnityEngine.AudioClip>(fileName);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        static StackObject* Load_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            string fileName = (string)CLRTypes.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 2);
            var instance = (Framework.Core.ResManager)CLRTypes.CheckCLRTypes(typeof(Framework.Core.ResManager), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            UnityEngine.GameObject result = instance.Load<UnityEngine.GameObject>(fileName);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        static StackObject* LoadAsync_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // Three slots: holder at __esp - 1, fileName at __esp - 2 and the instance at __esp -
            // 3, which ret reuses for the returned IEnumerator.
            StackObject* ret = ILIntepreter.Minus(__esp, 3);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            var holder = (Framework.Core.ResourcesHolder<UnityEngine.GameObject>)CLRTypes.CheckCLRTypes(typeof(Framework.Core.ResourcesHolder<UnityEngine.GameObject>), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 2);
            string fileName = (string)CLRTypes.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 3);
            var instance = (Framework.Core.ResManager)CLRTypes.CheckCLRTypes(typeof(Framework.Core.ResManager), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            // This only builds the iterator. The asset lands in holder.asset once the returned
            // enumerator is run and the load's callback fires.
            System.Collections.IEnumerator result = instance.LoadAsync<UnityEngine.GameObject>(fileName, holder);
            object resultObject = result;
            // If the result is an adaptor around a script object, the script's own instance is
            // pushed so script code sees its own type.
            if (resultObject is CrossBindingAdaptorType)
            {
                return ILIntepreter.PushObject(ret, __mStack, ((CrossBindingAdaptorType)resultObject).ILInstance, false);
            }
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }
    }
}
