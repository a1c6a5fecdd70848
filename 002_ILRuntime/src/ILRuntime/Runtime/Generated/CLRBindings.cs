/*
 * Registers the generated ILRuntime bindings for the listed CLR types with one AppDomain.
 * HotfixManager.Start calls Initialize after LoadAssembly and before invoking Game.Main.Start, so
 * the hot-update code's first calls already find the bindings. Each binding class covers one type,
 * and every closed generic gets its own class, as NotifyData of bool, int and float do here.
 */
namespace ILRuntime.Runtime.Generated
{
    public class CLRBindings
    {
        /// <summary>
        /// Registers every generated binding with the domain.
        /// </summary>
        public static void Initialize(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            Framework_Core_ModuleManager_Binding.Register(app);
            Framework_Core_MonoBehaviourAdapter_MonoBehaviourAdapter_Binding.Register(app);
            Framework_Core_ResManager_Binding.Register(app);
            Framework_Core_ResourcesHolder_1_GameObject_Binding.Register(app);
            Framework_Core_UI_UISwitchLayout_Binding.Register(app);
            Framework_Core_UI_UIToggleGroup_Binding.Register(app);
            Framework_Core_UI_UIToggle_Binding.Register(app);
            Framework_Core_UpdateManager_Binding.Register(app);
            Framework_Core_VersionFileInfo_Binding.Register(app);
            Framework_Core_VersionHandler_Binding.Register(app);
            Framework_Core_ViewManager_Binding.Register(app);
            // NotifyData needs one binding class per closed type, so a NotifyData of any other
            // type used from the hot-update code gets no binding from this list.
            Framework_Data_NotifyData_1_Boolean_Binding.Register(app);
            Framework_Data_NotifyData_1_Int32_Binding.Register(app);
            Framework_Data_NotifyData_1_Single_Binding.Register(app);
            // The bindings also cover third-party and system types that the hot-update code calls,
            // not only the framework's own.
            Microsoft_AspNetCore_SignalR_Client_IHubConnectionBuilder_Binding.Register(app);
            Spine_AnimationState_Binding.Register(app);
            Spine_Animation_Binding.Register(app);
            Spine_SkeletonData_Binding.Register(app);
            Spine_Skeleton_Binding.Register(app);
            Spine_Unity_SkeletonAnimation_Binding.Register(app);
            Spine_Unity_SkeletonDataAsset_Binding.Register(app);
            Spine_Unity_SkeletonGraphic_Binding.Register(app);
            System_Text_Encoding_Binding.Register(app);
            System_Text_RegularExpressions_Capture_Binding.Register(app);
            System_Text_RegularExpressions_GroupCollection_Binding.Register(app);
            System_Text_RegularExpressions_Match_Binding.Register(app);
            System_Text_RegularExpressions_Regex_Binding.Register(app);
            System_Text_StringBuilder_Binding.Register(app);
            System_Threading_Tasks_Task_Binding.Register(app);
            System_TimeSpan_Binding.Register(app);
        }
    }
}
