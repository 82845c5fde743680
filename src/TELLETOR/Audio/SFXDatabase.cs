/*
 * Stores each sound effect as a named track field, grouped under inspector headers by creature.
 * GetTrack maps an SFXCommand to one of those fields, which lets SFXObject play by command without
 * knowing the field names.
 */
using UnityEngine;

namespace TELLETOR.Audio
{
    [CreateAssetMenu(fileName = "SFXDatabase", menuName = "ScriptableObjects/Audio/SFXDatabase", order = 1)]
    public class SFXDatabase : ScriptableObject
    {
        [Header("Otter SFX")] 
        public SFXTrack otterQuick;
        public SFXTrack otterFoodstep;
        public SFXTrack otterSwim;
        public SFXTrack otterCatch;
        public SFXTrack otterCatchQuick;
        
        [Header("Owl SFX")]
        public SFXTrack owlQuick;
        public SFXTrack owlCatch;
        public SFXTrack owlAttack;
        
        [Header("Mouse SFX")]
        public SFXTrack mouseQuick;
        public SFXTrack mouseSpawnQuick;
        public SFXTrack mouseDespawnQuick;
        public SFXTrack mouseFootstep;
        
        [Header("Fish SFX")]
        public SFXTrack fishSpawn;
        public SFXTrack fishIdle;
        public SFXTrack fishDespawn;

        /// <summary>
        /// Every case returns the field of the same name, except otterFootstep, which returns the
        /// otterFoodstep field. Adding a command means adding a field and a case here, or the
        /// command falls through below.
        /// </summary>
        public SFXTrack GetTrack(SFXCommand sfxCommand)
        {
            switch (sfxCommand)
            {
                case SFXCommand.otterQuick: return this.otterQuick;
                case SFXCommand.otterFootstep: return this.otterFoodstep;
                case SFXCommand.owlQuick: return this.owlQuick;
                case SFXCommand.owlAttack: return this.owlAttack;
                case SFXCommand.owlCatch: return this.owlCatch;
                case SFXCommand.mouseQuick: return this.mouseQuick;
                case SFXCommand.mouseSpawnQuick: return this.mouseSpawnQuick;
                case SFXCommand.mouseDespawnQuick: return this.mouseDespawnQuick;
                case SFXCommand.mouseFootstep: return this.mouseFootstep;
                case SFXCommand.otterSwim: return this.otterSwim;
                case SFXCommand.otterCatch: return this.otterCatch;
                case SFXCommand.otterCatchQuick: return this.otterCatchQuick;
                case SFXCommand.fishSpawn: return this.fishSpawn;
                case SFXCommand.fishIdle: return this.fishIdle;
                case SFXCommand.fishDespawn: return this.fishDespawn;
            }

            // A command that no case matches gets a default SFXTrack. Its clips array and mixer
            // group are null.
            return new SFXTrack();
        }
    }
}
