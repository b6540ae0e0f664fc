/*
 * Builds a minimap from the continent grid. A coroutine spread over several frames adds one tile
 * for each cell above 0.05, coloured by that cell's overworld biome. Each frame, the parent group
 * grows with the throttle and pans while the left mouse button is held.
 */
using UnityEngine;
using System.Collections;

public class Minimap : MonoBehaviour {
	public SkyRogueContinentGenerator continent;
	public Overworld overworld;
	private Vector3 originalPos;
	private Vector3 originalScale;
	public Transform playerIcon;
	public float mapScale;
	public GameObject chunkPrefab;
	private Vector3 lastmouse = Vector3.zero;
	
	void Start () {
		StartCoroutine ("drawGrid", new int[]{0,0,continent.width,continent.height});
	}
	
	void Update () {
		Transform group = transform.parent;
		float thr = FlightController.GetThrottle();
		group.localScale += Vector3.one*thr*Time.deltaTime;
		if(Input.GetMouseButton(0)){
			Vector3 delta = Input.mousePosition - lastmouse;
			group.Translate(delta*0.1f*Time.deltaTime);
		}
		lastmouse = Input.mousePosition;
	}
	
	IEnumerator drawGrid(int[] args){
		if(continent.grid==null)yield return null;
		int centerx = args[0];
		int centery = args[1];
		int sizex = args[2];
		int sizey = args[3];
		for(int y = centery; y<centery+sizey; y++){
			for(int x = centerx; x<centerx+sizex; x++){
				if(x<0||y<0||x>=continent.grid.GetLength(0)||y>=continent.grid.GetLength(1))continue;
				if(continent.grid[x,y]>0.05f){
					// For example, cell (3,2) with mapScale 0.1 and chunk size (16,16) lands at
					// (4.8,3.2), and the even-row shift of 0.8 moves it to (5.6,3.2).
					Vector3 pos = new Vector3(x*mapScale*overworld.chunkSize.x, y*mapScale*overworld.chunkSize.y, 0);
					if(y%2==0)pos.x+=mapScale*overworld.chunkSize.x/2f;
					GameObject chunk = Instantiate(chunkPrefab,Vector3.zero,Quaternion.identity) as GameObject;
					chunk.name = string.Format("({0},{1})",x,y);
					chunk.layer = LayerMask.NameToLayer("GUI");
					chunk.transform.parent = transform;
					chunk.transform.localPosition = pos;
					chunk.transform.localScale = Vector3.one*mapScale;
					chunk.transform.Rotate(90,0,0);
					string blockType = "grass";
					blockType = overworld.GetBiomeAt(x,y);
					PaletteTexture.Instance.SetUVsToColor(chunk, overworld.blockTypeColorMap[blockType]);
				}
			}
			// Waits after each row, so rows appear at chunksPerFrame per second; with 20, a new
			// row appears every 0.05 seconds.
			yield return new WaitForSeconds(1f/overworld.chunksPerFrame);
		}
	}
}
