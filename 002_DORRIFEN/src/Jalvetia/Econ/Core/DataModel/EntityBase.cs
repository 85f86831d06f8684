using System.ComponentModel;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Common base of the model's entities: identity, texts and change notification
    /// </summary>
    public class EntityBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copy constructor
        /// </summary>
        protected EntityBase(EntityBase oldEntity)
        {
            if (oldEntity != null)
            {
                Guid = oldEntity.Guid;
                Kind = oldEntity.Kind;
                Identification = oldEntity.Identification;
                DisplayNameTextGuid = oldEntity.DisplayNameTextGuid;
                HelpTextGuid = oldEntity.HelpTextGuid;
                NonClonable = oldEntity.NonClonable;
                TextContainer = oldEntity.TextContainer;
            }
        }

        protected EntityBase()
        {
        }

        public uint Guid { get; set; }

        internal EntityKind Kind { get; set; }

        public string Identification { get; set; }

        public uint DisplayNameTextGuid { get; set; }

        public uint HelpTextGuid { get; set; }

        /// <summary>
        /// True if the entity must not be copied from one device to another
        /// </summary>
        public bool NonClonable { get; set; }

        /// <summary>
        /// Text store of the model, set by ModelRoot.SetTextContainer
        /// </summary>
        internal SystemLanguageStorage TextContainer { get; set; }

        /// <summary>
        /// Display name in the current language
        /// </summary>
        public virtual string ActLangDisplayName
        {
            get { return GetText(DisplayNameTextGuid); }
        }

        /// <summary>
        /// Text of the guid in the current language; without a text store the guid in hex
        /// </summary>
        public string GetText(uint textGuid)
        {
            if (TextContainer != null)
            {
                return TextContainer.GetTextFromDictionary(textGuid);
            }
            return GetType().Name + "?_G:0x" + textGuid.ToString("x8");
        }

        /// <summary>
        /// Help text of the guid in the current language; null if the store has none
        /// </summary>
        public string GetHelpText(uint helpTextGuid)
        {
            return TextContainer != null ? TextContainer.GetHelpTextFromDictionary(helpTextGuid) : null;
        }

        public T AsType<T>() where T : EntityBase
        {
            return this as T;
        }

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
