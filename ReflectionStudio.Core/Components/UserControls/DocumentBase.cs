using System.Collections.Generic;
using System.Windows.Controls;

namespace ReflectionStudio.Components.UserControls
{
    /// <summary>
    /// A screen that a host shell creates, hands its parameter dictionary through SetUp, and shows
    /// under its Title.
    /// </summary>
    public class DocumentBase : UserControl
    {
        public string Title { get; set; }

        /// <summary>
        /// The base document reads no parameters; each screen overrides this to take the keys it
        /// needs.
        /// </summary>
        public virtual void SetUp(Dictionary<string, object> dicParamater)
        {
        }
    }
}
