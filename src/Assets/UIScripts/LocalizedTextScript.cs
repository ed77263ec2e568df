using UnityEngine;
using UnityEngine.UI;

namespace Assets.UIScripts
{
    /// <summary>
    /// Fills the sibling Text component with the translation once, at Start; later language changes
    /// are not picked up.
    /// </summary>
    public class LocalizedTextScript : MonoBehaviour
    {
        [SerializeField]
        SystemLanguage language;

        /// <summary>
        /// Must be assigned, and the GameObject needs a Text component.
        /// </summary>
        public LocalizedString LocalizedString;

        // Start is called before the first frame update
        void Start()
        {
            this.GetComponent<Text>().text =
                this.LocalizedString.GetTranslation();
        }
    }
}
