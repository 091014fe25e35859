// Part of the Android stand-in: Android.Views.InputMethods.ImeAction, needed by TextView's EditorAction (namespace owned by A).
namespace Android.Views.InputMethods
{
    public enum ImeAction { ImeNull = 0, Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }
}
