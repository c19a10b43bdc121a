/*
 * One grid row of views; a null entry marks a gap.
 */
using System.Collections.Generic;
using UnityEngine;

public class FieldViewLine : MonoBehaviour {
	[Tooltip("FieldViewLineに格納されるViewProperties本体。n*mの構造を作るので、「部屋が無い場所」は「NULL」にして下さい。")]
	public List<ViewProperty> ViewProperties;
}
