using System;
using System.Collections.Generic;

namespace DraneZa
{
    /// <summary>
    /// Registry of the translators an application supplies for the texts of the library. A
    /// translator is registered and looked up under the interface type it implements.
    /// </summary>
    public class EcTranslatorManager
    {
        /// <summary>Base of all translator interfaces.</summary>
        public interface ITranslator
        {
        }

        private static readonly EcTranslatorManager instance = new EcTranslatorManager();

        private readonly Dictionary<Type, ITranslator> translators = new Dictionary<Type, ITranslator>();

        public static EcTranslatorManager Instance
        {
            get { return instance; }
        }

        /// <summary>Registers a translator under an interface type; null removes the registration.</summary>
        public void Register(Type translatorType, ITranslator translator)
        {
            if (translatorType == null)
            {
                throw new ArgumentNullException("translatorType");
            }
            if (translator != null && !translatorType.IsInstanceOfType(translator))
            {
                throw new ArgumentException("translator does not implement " + translatorType.FullName, "translator");
            }
            lock (translators)
            {
                if (translator == null)
                {
                    translators.Remove(translatorType);
                }
                else
                {
                    translators[translatorType] = translator;
                }
            }
        }

        /// <summary>The translator registered under the interface type, null if there is none.</summary>
        public ITranslator Get(Type translatorType)
        {
            if (translatorType == null)
            {
                return null;
            }
            lock (translators)
            {
                ITranslator translator;
                return translators.TryGetValue(translatorType, out translator) ? translator : null;
            }
        }
    }
}
