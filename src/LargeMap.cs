/*
 * Turns a map camera into a pannable, zoomable view while the large map is shown, and puts it back
 * when the map is closed. OnEnable frees the camera's Rigidbody and turns on the gesture scripts.
 * Start records the starting position and orthographic size. closeUI freezes the body, turns the
 * scripts off, restores both values and hides the map UI.
 */
using DigitalRubyShared;
using UnityEngine;

public class LargeMap : MonoBehaviour
{
    public GameObject _largeMapUI;
    
    private Vector3 _cameraStartPos;
    private float _camerOrthSize;

    public Camera _camera;

    private void OnEnable()
    {
        // The lookup is also done here because OnEnable runs before Start on the first activation.
        if (_camera == null)
        {
            _camera = GameObject.Find("MapCamera").GetComponent<Camera>();
        }
        
        _camera.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        _camera.GetComponent<FingersScript>().enabled = true;
        _camera.GetComponent<DemoScriptZoomPanCamera>().enabled = true;
    }

    void Start()
    {
        if (_camera == null)
        {
            _camera = GameObject.Find("MapCamera").GetComponent<Camera>();
        }
        
        _cameraStartPos = _camera.transform.position;
        _camerOrthSize = _camera.orthographicSize;
    }

    public void closeUI()
    {
        _camera.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        _camera.GetComponent<FingersScript>().enabled = false;
        _camera.GetComponent<DemoScriptZoomPanCamera>().enabled = false;
        
        _camera.transform.position = _cameraStartPos;
        _camera.orthographicSize = _camerOrthSize;
        
        _largeMapUI.SetActive(false);
    }
}
