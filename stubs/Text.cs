// Stand-in for the Unity engine's UI text, as a component.
namespace UnityEngine.UI;

public class Text : Behaviour { public string text; }
