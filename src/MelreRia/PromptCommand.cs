namespace MelreRia
{
    /// <summary>
    /// 命令参数步骤
    /// </summary>
    public struct CommandStep
    {
        /// <summary>
        /// 提示文本
        /// </summary>
        public string sPrompt;
        /// <summary>
        /// 参数类型
        /// </summary>
        public StepParamType iType;
        /// <summary>
        /// 可选项
        /// </summary>
        public string sSelectItem;
        /// <summary>
        /// 默认值
        /// </summary>
        public string sDefault;
    }

    /// <summary>
    /// 命令挂接对象类型
    /// </summary>
    public enum HookObject
    {
        MapControl = 0,
        PageLayout = 1,
        TOCControl = 2,
        /// <summary>
        /// Values from 10 up are hooks that are not ArcObjects controls.
        /// </summary>
        ExeFile = 10,
        ZttDialog = 11,
        NullHook = 20,
    }

    /// <summary>
    /// 支持参数提示的命令接口
    /// </summary>
    public interface IPromptCommand
    {
        void InitControl(MelreRia.CommModule.IDockControl oInfo);
        /// <summary>
        /// Steps are indexed by iStep, and SetParamStep gets the user's entry for that same step.
        /// </summary>
        CommandStep GetParamStep(int iStep);
        void SetParamStep(int iStep, string sParam);
    }

    /// <summary>
    /// 命令参数步骤的参数类型
    /// </summary>
    public enum StepParamType
    {
        Undefined = 0,
        String = 1,
        Integer = 2,
        Real = 3,
        SelectItem = 4,
        /// <summary>
        /// Values from 101 up are spatial inputs, kept apart from the plain value types.
        /// </summary>
        Distance = 101,
        Coordinate = 102,
    }
}
