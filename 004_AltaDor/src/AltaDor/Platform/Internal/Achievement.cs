using System;
using UnityEngine;

namespace AltaDor.Platform.Internal {
	//* This is definition for what a single achievement is to be defined in the inspector
	
	[Serializable]
	public class Achievement
	{
		/// <summary>
		/// This is the internal name of the achievement
		/// </summary>
		public string name = string.Empty;

		/// <summary>
		/// This is a cross platform way to reference the achievement
		/// </summary>
		public string ApiId = string.Empty;

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="AltaDor.Platform.Internal.Achievement"/> incremental.
		/// </summary>
		/// <value><c>true</c> if incremental; otherwise, default to <c>false</c>.</value>
		public bool incremental = false;

		///Achieved
		public bool achieved = false;

		///Incremental amounts
		private int m_incrementalValue = 0; //not serialized
		[SerializeField]
		private int m_incrementalMaxValue = 0;

        /// <summary>
        /// Gets or sets the incremental value.
        /// </summary>
        /// <value>The incremental value.</value>
		public int incrementalValue
		{
			get { return m_incrementalValue; }
			set {
				if (incremental)
				{
					if (value >= incrementalMaxValue) achieved = true;
					if (value <= incrementalMaxValue)
					{
						m_incrementalValue = value;
					}
					else
					{
						m_incrementalValue = incrementalMaxValue;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the incremental max value.
		/// </summary>
		/// <value>The incremental max value.</value>
        public int incrementalMaxValue
        {
            get { return m_incrementalMaxValue; }
            set
            {
                if (value > 0)
                {
                    incremental = true;
                    m_incrementalMaxValue = value;
                }
            }
        }
			
        /// <summary>
		/// Initializes a new instance of the <see cref="AltaDor.Platform.Internal.Achievement"/> class.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="incrementalMaxValue">Incremental max value.</param>
        public Achievement(string name, int incrementalMaxValue)
        {
            this.name = name;

            if (incrementalMaxValue > 0)
            {
                incremental = true;
                this.incrementalMaxValue = incrementalMaxValue;
            }
            else
            {
                incremental = false;
                this.incrementalMaxValue = 0;
            }
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="AltaDor.Platform.Internal.Achievement"/> class.
		/// </summary>
		/// <param name="name">Name.</param>
        public Achievement(string name)
        {
            this.name = name;
            incremental = false;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="AltaDor.Platform.Internal.Achievement"/> class.
		/// </summary>
        public Achievement()
        {

        }
    }
}
