[System.Serializable]
public class DataCharacterSwap {
    public Character from;
    public Character to;
}

[System.Serializable]
public class DataCharacters {
    
    //=========================================================================
    //  CONST VARIABLES
    //=========================================================================
    
    private static readonly Character[] SUBSTITUTABLE = 
    new Character[] { 
        Character.Gigi, 
        Character.Andy, 
        Character.Floyd, 
        Character.Lola, 
        Character.Maude, 
        Character.Todd, 
        Character.Tristan 
    };
    
    
    /// <summary>
    /// Edits pAICharacters in place and returns the same array. The first pass swaps out the human's
    /// character. The second pass replaces repeated slots with random unused characters, so the
    /// pool must still hold one whenever a repeat is found.
    /// </summary>
    public Character[] Substitute(Character[] pAICharacters, Character pPlayerCharacter) {
        System.Collections.Generic.List<Character> substitutes = new System.Collections.Generic.List<Character>(SUBSTITUTABLE);
        // The human's character is taken out of the pool so it is never picked as a substitute.
        substitutes.Remove(pPlayerCharacter);
        
        //If a character on a treadmill is the human player then swap them out, I know I should of done this with flags
        // but this method is faster.
        for (int i = 0; i < pAICharacters.Length; i++) {
            if (pAICharacters[i] == pPlayerCharacter) {
                // Only the first swapOuts entry whose from matches is applied. If none matches,
                // the slot keeps the human's character.
                for (int j = 0; j < swapOuts.Length; j++) {
                    if (swapOuts[j].from == pAICharacters[i]) {
                        pAICharacters[i] = swapOuts[j].to;
                        break;
                    }
                }
            }
            // Runs after the swap, so the swapped-in character also leaves the pool. Removing a
            // character not in the list does nothing.
            substitutes.Remove(pAICharacters[i]);
        }
        // The second pass is to ensure that the treadmills do not have the same charcter currenlty.
        // For Example : Level 2 is Gigi, Floyd and Maude. On this pass the game will choose different characters.
        for (int i = 0; i < pAICharacters.Length; i++) {
            // Lhava slots are left alone even when repeated.
            if (pAICharacters[i] != Character.Lhava) {
                for (int j = 0; j < pAICharacters.Length; j++) {
                    // Only the earlier slot of a pair is replaced. For example, with Gigi in slots
                    // 0 and 2, slot 0 changes and slot 2 keeps Gigi.
                    if (i != j && pAICharacters[i] == pAICharacters[j]) {
                        pAICharacters[i] = substitutes[UnityEngine.Random.Range(0, substitutes.Count)];
                        substitutes.Remove(pAICharacters[i]);
                        break;
                    }
                }
            }
        }
        
        return pAICharacters;
    }
    
    /// <summary>
    /// The first matching entry wins, and characters missing from the table count as Easy.
    /// </summary>
    public Difficulty GetDifficulty(Character pCharacter) {
        Difficulty difficulty = Difficulty.Easy;
        for (int i = 0; i < this.difficulty.Length; i++) {
            if (this.difficulty[i].character == pCharacter) {
                difficulty = this.difficulty[i].difficulty;
                break;
            }
        }
        return difficulty;
    }
    
    //=========================================================================
    //  VARIABLES
    //=========================================================================
    
    public DataCharacterSwap[] swapOuts;    //Swaps characters that may be used on AI Characters, 
                                            // This makes it so we can have different characters used on character slots.
    
    
    public DataCharacterDifficulty[] difficulty; //Defines the diffiulty for characters
}
