/*
 * Component that tags a character object with its enum identity, the environment that unlocks it,
 * whether it appears in game, and its scale on the character select screen.
 */
using UnityEngine;

public class cCharacterType : MonoBehaviour 
{
	public enum eCharacters
	{
		LLAMA,
        LLAMA_AFRO,
        LLAMA_ASTRONAUT,
        LLAMA_BIPLANE,
        LLAMA_BATHTUB,
        LLAMA_COWBOY,
        LLAMA_DRAGON,
        LLAMA_DUCKBOAT,
        LLAMA_DUMPSTER,
        LLAMA_FLAMINGO,
        LLAMA_HELICOPTER,
        LLAMA_HOVER_BOARD,
        LLAMA_LUNCH_TRUCK,
        LLAMA_MOTORBIKE,
        LLAMA_MUMMY,
        LLAMA_PINK_ZEBRA,
        LLAMA_PIRATE,
        LLAMA_PRINCESS,
        LLAMA_RICKSHAW,
        LLAMA_ROLLER_DISCO,
        LLAMA_TACO,
        LLAMA_SPEEDBOAT,
        LLAMA_SUPERHERO,
        LLAMA_SURFER,
        LLAMA_TAXI,
        LLAMA_TORNADO,
        LLAMA_TRACTOR,
        LLAMA_VINTAGE_CAR,
        LLAMA_WATERMELON,
        LLAMA_WINGS,
        LLAMA_XMAS,
        LLAMA_RANDOM,

		/// <summary>
		/// COUNT equals the number of values above it, so new characters go before it; values
		/// follow declaration order, so an insert renumbers later entries.
		/// </summary>
		COUNT
	}

    public eCharacters m_Character;

    public cEnvironmentManager.eEnvironmentType m_UnlockEnvironment;
    public bool m_IsInGame = true;

    public float m_CharacterSelectScale = 1.0f;

}
