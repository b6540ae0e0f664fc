using UnityEngine;

 [AddComponentMenu("Rendering/Fog Layer")]
 [RequireComponent (typeof (Camera))]
 public class FogLayer : MonoBehaviour {
     public bool enableFog = true;
     private bool revertFogState = false;

     void OnPreRender() {
         // Records the prior global state so OnPostRender can put it back for other cameras.
         revertFogState = RenderSettings.fog;
		// only changes state if there is a change
         if (enableFog != RenderSettings.fog) {
             RenderSettings.fog = enableFog;
         }
     }

     void OnPostRender() {
		// reverts to old state if fog state was changed
         if (revertFogState != RenderSettings.fog) {
             RenderSettings.fog = revertFogState;
         }
     }
}
