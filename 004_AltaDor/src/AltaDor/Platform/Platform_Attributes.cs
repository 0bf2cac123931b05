using System;
using UnityEngine;

namespace AltaDor.Platform
{
	///
	/// This class provides a way to define a dependency on another type for a given target class
	///
	public class RequireBase : System.Attribute
    {
        public Type requiredBase;
        public RequireBase(Type requiredBase)
        {
            // Ensure that the type is a concrete base platform, not an interface
            if ( typeof(IBasePlatform).IsAssignableFrom(requiredBase) && !requiredBase.IsInterface)
            {
                this.requiredBase = requiredBase;
            }
            else
                this.requiredBase = null;
        }
    }

	///
	/// This class provides a way to define a dependency on some predefined scriptable object for a given target class
	///
	public class RequireAdditionalData : System.Attribute
    {
        public Type requiredDataType;
        public RequireAdditionalData (Type requiredDataType)
        {
            // Ensure that the type derives from ScriptableObject
            if(typeof(UnityEngine.ScriptableObject).IsAssignableFrom(requiredDataType) && requiredDataType != typeof(UnityEngine.ScriptableObject))
            {
                this.requiredDataType = requiredDataType;
            }
            else
				throw new System.ArgumentException("The RequireAdditionalData type set is not valid. It should be a class inherited from ScriptableObject");
        }
    }

	public class AchievementDataType : System.Attribute
	{
        public Type achievementDataType;
		public AchievementDataType (Type achievementDataType)
		{
			// Ensure that the type derives from Achievement
            if (typeof(AltaDor.Platform.Internal.Achievement).IsAssignableFrom(achievementDataType))
			{
				this.achievementDataType = achievementDataType;
			}
            else
                throw new System.ArgumentException("The AchivementDataType attribute is not valid. It should be a class inherited from AltaDor.Platform.Internal.Achievement");
		}
	}

}
