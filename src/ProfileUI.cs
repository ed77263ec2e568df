/*
 * Fills the profile header from DependenciesContainer on Start. The faction's icon and primary
 * colour go on heroIcon, and the elite status name becomes the title. Nothing is set when the
 * container is missing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ProfileUI : MonoBehaviour
{
    #region SerilizedField
       [SerializeField]
       private Image heroIcon;
       [SerializeField]
       private TextMeshProUGUI title;
    #endregion

    #region PrivateField
       private FactionsData factionsData;
    #endregion

    #region BasicMethods
       private void Start()
       {
            if(DependenciesContainer.Instance == null)
            {
                return;
            }
           
            factionsData = DependenciesContainer.Instance.FactionsData;
            SetFactionIcon();
            SetTitle();
       }
    #endregion
    #region UiMethods
        
        /// <summary>
        /// Sets hero icon.
        /// </summary>
        private void SetFactionIcon()
        {
               Faction faction = DependenciesContainer.Instance.User.PlayerDataModel.faction;
                // A player without a faction is shown with IronCrusade's icon and colour.
                if(faction == Faction.None){
                    faction = Faction.IronCrusade;
                } 
                FactionData data = factionsData.GetFactionData(faction);
                heroIcon.sprite = data.Icon; 
                heroIcon.color = data.PrimaryColor;
        }

        /// <summary>
        /// Sets player's title depended on EliteStatus
        /// </summary>
       private void SetTitle()
        {
            EliteStatus status = DependenciesContainer.Instance.User.PlayerDataModel.eliteStatus;
            // The title is the enum member name as written in code; None becomes an empty title
            // rather than the word None.
            string stringStatus = status.ToString();
            if(status == EliteStatus.None)
            {
                stringStatus = string.Empty;
            }

            title.text = stringStatus;
        }
    #endregion
}
