/*
 * Plays every ParticleSystem found under this object, optionally on repeat. Awake gathers the
 * systems once and starts playback. Playback loops only when a root system is assigned, and that
 * system's main duration sets the repeat interval. Play restarts one shared coroutine, and SetSize
 * scales each gathered system's transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エフェクトグループ
/// </summary>
public class EffectGroup : MonoBehaviour 
{
  [SerializeField]
  private ParticleSystem m_ParticleRoot;

  private ParticleSystem[] m_Particles;
  private int idx;

  private Coroutine m_EffectCoro;

    void Awake()
    {
        m_Particles = GetComponentsInChildren<ParticleSystem>();
        Play( m_ParticleRoot != null );
    }

    public void Play(bool isLoop = false)
    {
        // Stopping the previous run keeps only one playback loop alive at a time.
        if(m_EffectCoro != null)
        {
            StopCoroutine(m_EffectCoro);
        }

        m_EffectCoro = StartCoroutine(PlayCoroutine(isLoop));
    }

    IEnumerator PlayCoroutine(bool isLoop)
    {
        yield return null;

        do
        {
            AllParticleAction((ptcl)=>
            {
                ptcl.Play();
            });

            // Without a root there is no interval to wait on, and the loop condition also fails,
            // so the coroutine ends after one pass.
            if( null != m_ParticleRoot )
            {
                yield return new WaitForSeconds(m_ParticleRoot.main.duration);
            }

        }while( isLoop && null != m_ParticleRoot );
    }

    public void SetSize( float size )
    {
        AllParticleAction((ptcl)=>
        {
            ptcl.transform.localScale = new Vector3( size , size , size );
        });
    }

    private void AllParticleAction(System.Action<ParticleSystem> action)
    {
        idx = 0;
        while(idx < m_Particles.Length)
        {
            action( m_Particles[idx] );
            idx++;
        }
    }
}
