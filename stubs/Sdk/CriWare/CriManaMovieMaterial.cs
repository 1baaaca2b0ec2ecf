// Stand-in for CriWare Sofdec2 (CriManaMovieMaterial): a movie component that plays into a material.
// Plain: the material is a blank one and the movie's end comes from CriMana.Player's virtual clock.
using UnityEngine;

public class CriManaMovieMaterial : MonoBehaviour
{
    CriMana.Player moviePlayer;
    Material movieMaterial;
    bool loopFlag;

    public CriMana.Player player
    {
        get
        {
            if (moviePlayer == null)
            {
                moviePlayer = new CriMana.Player();
            }
            return moviePlayer;
        }
    }

    public bool loop
    {
        get { return loopFlag; }
        set
        {
            loopFlag = value;
            player.Loop(value);
        }
    }

    public Material material
    {
        get
        {
            if (movieMaterial == null)
            {
                movieMaterial = new Material(Shader.Find("UI/Default"));
            }
            return movieMaterial;
        }
        set { movieMaterial = value; }
    }

    public void Play()
    {
        player.Start();
    }

    public void Stop()
    {
        player.Stop();
    }

    public void Pause(bool sw)
    {
        player.Pause(sw);
    }
}
