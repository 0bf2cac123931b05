// Stand-in for Unity's KeyCode: the keys the game names, with the engine's values (the engine is not available here).
namespace UnityEngine
{
    public enum KeyCode
    {
        None=0,
        Escape=27,
        Mouse0=323,
        Mouse1=324,
        Mouse2=325,
        Joystick1Button0=350,
        Joystick1Button1=351,
        Joystick1Button2=352,
        Joystick1Button3=353,
        Joystick1Button4=354,
        Joystick1Button5=355,
        Joystick1Button6=356,
        Joystick1Button7=357,
        Joystick2Button0=370,
        Joystick2Button1=371,
        Joystick2Button2=372,
        Joystick2Button3=373,
        Joystick2Button4=374,
        Joystick2Button5=375,
        Joystick2Button6=376,
        Joystick2Button7=377
    }
}
