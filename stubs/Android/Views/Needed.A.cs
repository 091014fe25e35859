// Part of the Android stand-in: Android.Views.InputMethods.ImeAction, needed by TextView's EditorAction (namespace owned by A).
namespace Android.Views.InputMethods
{
    public enum ImeAction { ImeNull = 0, Search = 3 }
}
