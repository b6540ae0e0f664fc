/*
 * A Chooser variant that adds a choiceIndicators texture field and otherwise keeps the base
 * behavior.
 */
using UnityEngine;





public class MultiChooser : Chooser

{

	public Texture2D choiceIndicators;

}
