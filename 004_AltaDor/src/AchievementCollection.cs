using UnityEngine;
using System.Collections.Generic;
using AltaDor.Platform.Internal;

//Defines a serializable collection of achievements
public class AchievementCollection : ScriptableObject
{
    public List<Achievement> achievements;
}
