/*
 * Lays out one node per song on an ellipse around the object tagged "Player" and gives each node a
 * hidden label and a connector. Nodes spawn at the core and store their layout position in
 * NodeDefaultPosition. Every frame, Update stretches each connector under a "Node" parent to span
 * the gap between core and node surfaces, and destroys connectors under "RemovedNode" parents.
 * coreTransform is set only in GenerateSongNodes.
 */
using UnityEngine;
using System.Collections.Generic;

public class SongNodeGenerator : MonoBehaviour {

	public GameObject songNodePrefab;
	public GameObject textLabelPrefab;
	public GameObject connectorPrefab;
	public float radiusX;
	public float radiusY;
	public float coreRadius;
	public float satelliteRadius;
	private Transform coreTransform;
	private Vector3 nodePosition;

	public bool isCircular = true;
	public bool vertical = true;

	void Awake () {
	}

	// Use this for initialization
	void Start () {
		
	}
	// Update is called once per frame
	void Update () 
	{
		GameObject[] connectors = GameObject.FindGameObjectsWithTag("Connector");
		foreach (GameObject c in connectors) 
		{
			if(c.transform.parent.tag == "Node"){
				// Vector from core to node; its length sets the connector size.
				Vector3 tmp_line = (c.transform.parent.position - coreTransform.position);
				Vector3 tmp_unitVector = tmp_line.normalized;
				float magnitude = tmp_line.magnitude;
				
				Vector3 tmp_newScale = c.transform.localScale;
				// Gap between surfaces. Example: distance 10, core radius 2 and satellite radius
				// 0.5 give 7.5.
				tmp_newScale.y = magnitude - coreRadius - satelliteRadius;
				c.transform.localScale = tmp_newScale;
				
				// Aims along the node's world position taken as a direction from the origin, then
				// applies two fixed 90° turns.
				c.transform.rotation = Quaternion.FromToRotation(Vector3.forward, (c.transform.parent.position))
						* Quaternion.AngleAxis(90, Vector3.up)
						* Quaternion.AngleAxis(-90, Vector3.forward);
							
				// Midpoint of the gap: 2 + 7.5/2 = 5.75 units from the core along the node
				// direction.
				c.transform.position = coreTransform.position + (coreRadius + tmp_newScale.y / 2) * tmp_unitVector;
			}
			else if(c.transform.parent.tag == "RemovedNode"){
				Destroy(c);
			}
		}
	}

	void OnGUI () {
	}
	
	public void GenerateSongNodes(List<SongData> songs)
	{
		coreTransform = GameObject.FindGameObjectWithTag("Player").transform;
		List<GameObject> nodes = new List<GameObject>();
		if(songs != null){
			for(int i = 0;i<songs.Count;i++){
				// Even spacing: 4 songs sit at 0°, 90°, 180° and 270°.
				float progress = i*1.0f/songs.Count;
				float progressInRadians = progress * Mathf.PI * 2.0f;
				float newX = Mathf.Cos(progressInRadians) * radiusX;
				float newY = Mathf.Sin(progressInRadians) * radiusY;
				if(vertical)
				{
					// Vertical layout lies in the XY plane around this object.
					nodePosition = new Vector3 (newX, newY) + this.gameObject.transform.position;
				}
				else if(!vertical)
				{
					// Horizontal layout uses the XZ plane with random height jitter in [-1, 1].
					nodePosition = new Vector3 (newX, Random.Range(-1f, 1f), newY) + this.gameObject.transform.position;
				}
				// Spawned at the core; the layout target is stored separately.
				GameObject nodeInstance = (GameObject)Instantiate(songNodePrefab, coreTransform.position,Quaternion.identity); //Creates a new node
				SongNodeData nodeData = nodeInstance.GetComponent<SongNodeData>();
				nodeData.SongData = songs[i];
				nodeData.NodeDefaultPosition = nodePosition;
				
				// Parented to the core, so nodes move with it.
				nodeInstance.transform.parent = coreTransform;
				nodes.Add(nodeInstance); //Adds to the song node list

				if(isCircular)
				{
					// The first node has sine 0, so the original radiusY never affects it. Every
					// node is therefore laid out on a circle.
					radiusY = radiusX;
				}
			}
		}
		
		for(int i = 0;i<nodes.Count;i++)
		{
			// Labels start hidden, show the song's FullName and follow their node through
			// ObjectLabel.target.
			GameObject label = (GameObject)Instantiate(textLabelPrefab, nodes[i].transform.position, Quaternion.identity);
			label.guiText.text = nodes[i].GetComponent<SongNodeData>().SongData.FullName();
			label.guiText.enabled = false;
			label.transform.parent = nodes[i].transform;
			label.GetComponent<ObjectLabel>().target = nodes[i].transform;
			
			// The connector starts at the core; Update resizes and places it every frame.
			GameObject connector = (GameObject)Instantiate(connectorPrefab, coreTransform.position, Quaternion.identity);
			connector.transform.parent = nodes[i].transform;
		}
	}
}
