/*
 * Plain data holder pairing a command object with its name, parameters, tag, target type and
 * check-button flag.
 */
namespace MelreRia
{
    public class CommandWrap
    {
        public string Name = string.Empty;
        public string Params = string.Empty;
        public string Tag = string.Empty;
        public object Command;
        public HookObject TargType;
        public bool CheckButton;
    }
}
