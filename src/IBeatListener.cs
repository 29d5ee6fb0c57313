/// <summary>
/// Receives the start and stop of beat playback, plus per-beat events that carry an index and a
/// time.
/// </summary>
public interface IBeatListener
{
    void Play(float beatLength);
    void Stop();
    void Beat(int beatIndex, float beatTime);
    void EnteringBeat(int beatIndex, float beatTime);
    void LeavingBeat(int beatIndex, float beatTime);
}
