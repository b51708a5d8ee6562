/*
 * Draws textured 2D lines with Vectrosity and can grow each one from start to end over several
 * frames. lines and lineVectors are parallel lists at matching indices: drawLine appends to both,
 * Update eases each entry's animEnd and redraws, and destroyLine removes from both by the same
 * index. Lines given a nonzero lifetime wait in garbage until a delayed destroyLine call.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;
public class DottedLineRenderer : MonoBehaviour {
	public struct LineVector {
		public Vector2 start;
		public Vector2 end;
		public Vector2 animEnd;
	}
	
	private const string DOTTED_LINE = "dotted_line";
	private const string DESTROY_LINE = "destroyLine";

	public Texture2D texture;
	public float textureScale = 1f;
	public float lineWidth = 1f;
	public bool playAnimation = true;
	public float animationSpeed = 25f;
	
	private List<LineVector> lineVectors = new List<LineVector>();
	private List<Vector2> currentLineVectors = new List<Vector2>();
	private List<VectorLine> garbage = new List<VectorLine>();
	private List<VectorLine> lines = new List<VectorLine>();
	void Start () {
		VectorLine.SetCanvasCamera (Camera.main);
	}
	
	void Update () {
		if(playAnimation){
			for (int i = 0; i < lines.Count; i++) {
				LineVector lineVector = new LineVector();

				lineVector.start = lineVectors[i].start;
				lineVector.end = lineVectors[i].end;
				// Lerp eases toward end: with animationSpeed 25 and a 0.02 s frame, t is 0.5,
				// which halves the gap each frame; a t of 1 or more snaps straight to end.
				lineVector.animEnd = Vector2.Lerp (lineVectors[i].animEnd, lineVectors[i].end, Time.deltaTime * animationSpeed);

				lineVectors[i] = lineVector;

				lines[i].points2[0] = lineVectors[i].start;
				lines[i].points2[1] = lineVectors[i].animEnd;

				lines[i].Draw ();
			}
		}
	}

	public void drawLine(Vector2 start, Vector2 end, float eraseAfterSec = 0, bool animation = true) {
		// playAnimation is shared, so this call's flag decides whether every existing line keeps
		// animating.
		playAnimation = animation;
		currentLineVectors.Clear ();
		currentLineVectors.Add (start);
		currentLineVectors.Add (end);
		
		lines.Add(new VectorLine(DOTTED_LINE, currentLineVectors, texture, lineWidth));
		lines [lines.Count - 1].layer = LayerMask.NameToLayer ("Default");
		lines [lines.Count - 1].textureScale = textureScale;
		if (!animation) {
			lines [lines.Count - 1].Draw ();
		}
		
		LineVector lineVector = new LineVector();
		
		lineVector.start = start;
		lineVector.end = end;
		lineVector.animEnd = start;		
		
		lineVectors.Add (lineVector);

		// Zero keeps the line; any other value queues it for destroyLine.
		if (!eraseAfterSec.Equals (0f)) {
			garbage.Add (lines [lines.Count - 1]);
			Invoke (DESTROY_LINE, eraseAfterSec);
		}
	}

	private void destroyLine(){
		for (int i = 0; i < garbage.Count; i++) {
			VectorLine line = garbage[i];
			// Each destroyLine call empties all of garbage, so an earlier timer also removes lines
			// queued after it.
			lineVectors.RemoveAt(lines.IndexOf(garbage[i]));
			
			lines.Remove (garbage [i]);
			VectorLine.Destroy (ref line);
		}
		garbage.Clear ();
	}
}
