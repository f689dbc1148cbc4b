/*
 * States of an input field, with Default as the zero value.
 */
namespace Veltalix.Mobile.TalviDor.Models.Enums
{
    public enum InputState
    {
        Default,
        Valid,
        Error,
        Disable,
        Mandatory,
        Termiate,
    }
}
