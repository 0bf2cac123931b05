// Scene builders: the five <Character>Presentation scenes (the character's story typed out; a tap ends it,
// the next goes on to SearchingMatch).
using UnityEngine;
using Type = CharacterTypeToPrefab.CharacterType;

namespace Host
{
    /// <summary>
    /// Each attributed method builds one character's presentation scene through the shared
    /// Presentation method, which differs only in the character type. The story label is localized
    /// and typed out by a typewriter effect. When typing ends, the controller's MessageEnded is
    /// called, and a full-screen button sends taps to its Tap method, which holds a LoadScene aimed
    /// at SearchingMatch.
    /// </summary>
    static class PresentationScenes
    {
        [Builds("DinnamitePresentation")]
        static void Dinnamite() { Presentation(Type.Dinnamite); }

        [Builds("VinniePresentation")]
        static void Vinnie() { Presentation(Type.Vinnie); }

        [Builds("KassandraPresentation")]
        static void Kassandra() { Presentation(Type.Kassandra); }

        [Builds("XRaptorPresentation")]
        static void XRaptor() { Presentation(Type.XRaptor); }

        [Builds("FightonatorPresentation")]
        static void Fightonator() { Presentation(Type.Fightonator); }

        static void Presentation(Type type)
        {
            Build.MainCamera();
            GameObject ui = Build.UiRoot();
            UILabel story = Build.Label(ui, "Story");
            // The key comes from the enum name, so Type.Vinnie gives "VINNIE_PRESENTATION".
            // ToUpperInvariant keeps the casing the same in every culture.
            Build.Add<UILocalize>(story.gameObject, l => l.key = type.ToString().ToUpperInvariant() + "_PRESENTATION");
            TypewriterEffect typewriter = Build.Add<TypewriterEffect>(story.gameObject);
            PresentationMessageController controller = Build.Obj<PresentationMessageController>("Presentation", ui, p =>
            {
                p.typeWritterEffect = typewriter;
                p.label = Build.Label(ui, "TapToContinue");
                // The LoadScene sits on the controller's own object.
                p.loadScene = Build.Add<LoadScene>(p.gameObject, l => l.SceneToLoad = "SearchingMatch");
            });
            // Bound by method name, so renaming MessageEnded silently breaks the call.
            typewriter.onFinished.Add(new EventDelegate(controller, "MessageEnded"));
            // The whole screen takes the taps.
            Build.Button(ui, "TapArea", controller, "Tap");
        }
    }
}
