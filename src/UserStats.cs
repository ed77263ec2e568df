/*
 * Holds a player's profile values behind properties whose setters raise a matching change
 * callback; PlayerName raises none. The instance is registered in Init, not Awake. The first
 * component to call Init becomes Instance and keeps the given values, and any later caller removes
 * itself without storing them.
 */
using UnityEngine;

public class UserStats : MonoBehaviour
{
    public static UserStats Instance;

    /// <summary>
    /// These are plain delegate fields, so subscribe with +=; assigning with = replaces every
    /// existing subscriber.
    /// </summary>
    public System.Action OnChangeProfileImage;
        public System.Action OnChangeFaction;
        public System.Action OnChangeGuild;
        public System.Action OnChangeBruutsDestroyed;
        public System.Action OnChangeArenasPlayed;
        public System.Action OnChangeSquadsDestroyed;

        private string playerName;
        private Sprite profileImage;
        private Factions faction;
        private Guilds guild;
        private int bruutsDestroyed;
        private int arenasPlayed;
        private int squadsDestroyed;

        public void Init(string playerName, Sprite profileImage, Factions faction, Guilds guild,
            int bruutsDestroyed, int arenasPlayed, int squadsDestroyed)
        {
            // Destroy(this) removes only this component, leaving its GameObject in place.
            if (Instance != null)
            {
                Destroy(this);
                return;
            }

            Instance = this;

            this.playerName = playerName;
            this.profileImage = profileImage;
            this.faction = faction;
            this.guild = guild;

            this.bruutsDestroyed = bruutsDestroyed;
            this.arenasPlayed = arenasPlayed;
            this.squadsDestroyed = squadsDestroyed;
        }

        /// <summary>
        /// No callback fires here, so listeners learn of a new name only by reading it.
        /// </summary>
        public string PlayerName
        {
            set { playerName = value; }
            get { return playerName; }
        }

        public Sprite ProfileImage
        {
            set
            {
                profileImage = value;
                // The callback runs after the field is stored, so handlers see the new value;
                // setting an equal value fires it again.
                StartAction(OnChangeProfileImage);
            }
            get { return profileImage; }
        }

        public Factions Faction
        {
            set
            {
                faction = value;
                StartAction(OnChangeFaction);
            }
            get { return faction; }
        }

        public Guilds Guild
        {
            set
            {
                guild = value;
                StartAction(OnChangeGuild);
            }
            get { return guild; }
        }

        public int BruutsDestroyed
        {
            set
            {
                bruutsDestroyed = value;
                StartAction(OnChangeBruutsDestroyed);
            }
            get { return bruutsDestroyed; }
        }

        public int ArenasPlayed
        {
            set
            {
                arenasPlayed = value;
                StartAction(OnChangeArenasPlayed);
            }
            get { return arenasPlayed; }
        }

        public int SquadsDestroyed
        {
            set
            {
                squadsDestroyed = value;
                StartAction(OnChangeSquadsDestroyed);
            }
            get { return squadsDestroyed; }
        }

        /// <summary>
        /// The null check skips callbacks nobody has subscribed to.
        /// </summary>
        private void StartAction(System.Action currentAction)
        {
            if (currentAction != null)
            {
                currentAction();
            }
        }
}
