using DG.Tweening;
using UnityEngine;

public class Car : MonoBehaviour
{
    
 private Rigidbody _rb;

 [SerializeField] private ParticleSystem _impactFX;
 
 
 private void Start()
 {
  _rb = GetComponent<Rigidbody>();
 }

 public void OnHit()
 {
  
  // The shrink starts 0.75 s after the hit and lasts 0.8 s, so the thrown car stays visible first.
  // A car already destroyed on a building by then is not shrunk.
  DOVirtual.DelayedCall(0.75f, () => { if (this) transform.DOScale(Vector3.zero, .8f).SetEase(Ease.InBack); });
  _impactFX.gameObject.SetActive(true);
    // Unparented so the effect keeps playing after the car is destroyed.
    _impactFX.transform.parent = null;
    _impactFX.Play();
  _rb.AddForce(Vector3.forward * 50 + Vector3.up * 25, ForceMode.Impulse);
  _rb.AddTorque(Vector3.forward * 300, ForceMode.Impulse);
 }

 private void OnCollisionEnter(Collision collision)
 {
  if (collision.gameObject.layer == LayerMask.NameToLayer("Building") || collision.gameObject.GetComponent<FinalHandler>())
  {
   Destroy(gameObject);
  }
 }
}
