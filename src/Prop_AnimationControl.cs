/*
 * The timeline of one animation. While playing it advances by Time.deltaTime in Update and eases
 * its progress into currentValue (0 at the start, 1 at the end of a pass). Every frame it sends
 * AnimationUpdate to its own GameObject, and when the last pass ends AnimationComplete, both with
 * itself as the argument and DontRequireReceiver, so whatever animates reads currentValue there.
 * loopCount more passes follow the first one (-1: without end) when loopType is Loop (each pass
 * starts over) or PingPong (each pass runs back the other way). Stop halts it where it is, Resume
 * carries on from there unless it had finished, and Play starts it from the beginning.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/Animation/Animation Control")]
public class Prop_AnimationControl : MonoBehaviour
{
    public enum LoopType
    {
        None,
        Loop,
        PingPong
    }

    public float duration = 1f;
    public Prop_EasingEquations.EaseType easeType = Prop_EasingEquations.EaseType.linear;
    public int loopCount = 0;
    public LoopType loopType = LoopType.None;
    public float currentValue = 0f;

    protected float _time;
    protected int _loopsPlayed;
    protected bool _isPlaying;
    protected bool _isFinished;
    protected bool _isReversed;

    public bool IsPlaying()
    {
        return _isPlaying;
    }

    public void Play()
    {
        _time = 0f;
        _loopsPlayed = 0;
        _isReversed = false;
        _isFinished = false;
        _isPlaying = true;
    }

    public void Stop()
    {
        _isPlaying = false;
    }

    public void Resume()
    {
        if (!_isFinished)
        {
            _isPlaying = true;
        }
    }

    void Update()
    {
        if (!_isPlaying)
        {
            return;
        }
        _time += Time.deltaTime;
        bool finished = false;
        if (_time >= duration)
        {
            if (loopType != LoopType.None && (loopCount < 0 || _loopsPlayed < loopCount))
            {
                _loopsPlayed++;
                _time = duration > 0f ? _time - duration : 0f;
                if (loopType == LoopType.PingPong)
                {
                    _isReversed = !_isReversed;
                }
            }
            else
            {
                _time = duration;
                finished = true;
            }
        }
        float t = duration > 0f ? Mathf.Clamp01(_time / duration) : 1f;
        if (_isReversed)
        {
            t = 1f - t;
        }
        currentValue = Prop_EasingEquations.Ease(easeType, t);
        gameObject.SendMessage("AnimationUpdate", this, SendMessageOptions.DontRequireReceiver);
        if (finished)
        {
            _isPlaying = false;
            _isFinished = true;
            gameObject.SendMessage("AnimationComplete", this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
