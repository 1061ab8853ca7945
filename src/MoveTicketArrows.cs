using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveTicketArrows : MonoBehaviour {

  // the thing we are going to move
  public Transform objectTransform;
  
  // the anchor points
  public float objectPositionDown;
  public float objectPositionUp = 15.0f;
  
  // the rate of movement
  public float moveUpSpeed = 1.0f;
  public float moveDownSpeed = 1.0f;
  
  // the values used to incremenet and decrement
  private Vector3 targetPos;
  private float speed;

  // the running move and fade, stopped when a new move starts
  private Coroutine moving;
  private Coroutine fading;

  // tells us whether to fade out the arrows when they reach their ends
  private bool fadeArrowTargets;
  
  // how close is close enough
  public float closeEnough = 2.0f;
  
  void Awake()
  {
    // start with the objectTransform still in the upPosition
    targetPos = objectTransform.position;
    
    // a toggle that basically fades out the ticket arrows
    fadeArrowTargets = false;
  }  
 
  public void justFadeOutArrows()
  {
    StartCoroutine(fadeOutArrows());
  }  
  
  public void justFadeInArrows()
  {
    StartCoroutine(fadeInArrows());
  }
    
  public void moveObjectDown( bool _fade = false )
  {
    // The running move and its fade stop, so two moves called close together never both run.
    if(moving != null) StopCoroutine(moving);
    targetPos.y = objectPositionDown;
    speed = moveDownSpeed;
    fadeArrowTargets = _fade;
    moving = StartCoroutine(moveObject());
  }
  
  public void moveObjectUp( bool _fade = false )
  {
    if(moving != null) StopCoroutine(moving);
    targetPos.y = objectPositionUp;
    speed = moveUpSpeed;
    fadeArrowTargets = _fade;
    moving = StartCoroutine(moveObject());
  }
  
  IEnumerator moveObject()
  {
    if(fading != null) StopCoroutine(fading);
    if(fadeArrowTargets) {
      fading = StartCoroutine(fadeOutArrows());
    }
    else {
      fading = StartCoroutine(fadeInArrows());
    }

    // Lerp by speed*deltaTime eases toward the target and then snaps once within closeEnough; a
    // speed*deltaTime of 1 or more jumps in a single frame.
    while ( Vector3.Distance(objectTransform.position, targetPos) > closeEnough )
    {
      objectTransform.position = Vector3.Lerp(objectTransform.position, targetPos, speed * Time.deltaTime);
      
      yield return null;
    }
    
    objectTransform.position = targetPos;
  }
  
  IEnumerator fadeOutArrows()
  {
    // get all the arrow renderers so make them all the same
    MeshRenderer[] allRenderers;
    allRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
    
    // quick sanity check
    if (allRenderers[0] == null)
      yield break;
    
    // keep track if fading
    Color fadeAdjustment = allRenderers[0].material.color;
    fadeAdjustment.a = 1.0f;
    
    while (fadeAdjustment.a > 0.0f)
    {
      // decrement the fadeAdjustment
      fadeAdjustment.a -= 0.3f * Time.deltaTime;
      
      // we don't wan't negatives and NaN's
      if (fadeAdjustment.a < 0.0f)
      {
        fadeAdjustment.a = 0.0f;
      }
      
      // iterate through the renderers and set the color
      for (int iter = 0; iter < allRenderers.Length; ++iter)
      {
        allRenderers[iter].material.color = fadeAdjustment;     
      }
      
      yield return null;
    }
  }
    
  IEnumerator fadeInArrows()
  {
    // get all the arrow renderers so make them all the same
    MeshRenderer[] allRenderers;
    allRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
    
    // quick sanity check
    if (allRenderers[0] == null)
      yield break;
    
    // keep track if fading
    Color fadeAdjustment = allRenderers[0].material.color;
    fadeAdjustment.a = 0.0f;
    
    while (fadeAdjustment.a < 1f )
    {
      // increment the fadeAdjustment
      fadeAdjustment.a += 1f * Time.deltaTime;
      
      // we don't wan't negatives and NaN's
      if (fadeAdjustment.a > 1.0f)
      {
        fadeAdjustment.a = 1.0f;
      }
      
      // iterate through the renderers and set the color
      for (int iter = 0; iter < allRenderers.Length; ++iter)
      {
        allRenderers[iter].material.color = fadeAdjustment;     
      }
      
      yield return null;
    }
  }  
}
