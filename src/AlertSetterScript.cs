using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A component with no behaviour. Start and Update are empty.
/// </summary>
public class AlertSetterScript : MonoBehaviour {

  // Use this for initialization
  void Start () {
  }

  // Update is called once per frame
  void Update () {
  }

}
