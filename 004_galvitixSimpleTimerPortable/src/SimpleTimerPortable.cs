using System;
using System.Threading.Tasks;

namespace galvitix.SimpleTimerPortable
{
  /// <summary>
  /// The timer is its own cancellation source, so cancelling or disposing it ends every pending
  /// delay and running loop.
  /// </summary>
  public sealed class Timer : System.Threading.CancellationTokenSource
  {
    public Timer(TimerCallback callback, object state, int dueTime, int period)
    {
      _Callback = callback;
      Period = period;
      // OnlyOnRanToCompletion keeps a cancelled delay from ever starting the callback loop.
      var generation = _Generation;
      Task.Delay(dueTime, Token).ContinueWith((task, sync) => ContinuationAction(task, sync, generation), Tuple.Create(callback, state), Token, TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.PreferFairness, TaskScheduler.Default);
    }

    public Timer(TimerCallback callback)
    {
      _Callback = callback;
    }

    public void Change(int dueTime, int period)
    {
      Period = period;
      // The state handed to the callback here is the timer itself. A new generation ends the
      // loop that the constructor or an earlier call started.
      var generation = System.Threading.Interlocked.Increment(ref _Generation);
      Task.Delay(dueTime, Token).ContinueWith((task, sync) => ContinuationAction(task, sync, generation), Tuple.Create<TimerCallback, object>(_Callback, this), Token, TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.PreferFairness, TaskScheduler.Default);
    }

    int Period { get; set; }

    async void ContinuationAction(Task task, object sync, int generation)
    {
      _Tuple = (Tuple<TimerCallback, object>)sync;
      while (!(IsCancellationRequested || _Disposed) && generation == _Generation)
      {
        // The tuple is taken before the task starts, since a period of zero clears the field
        // below before the task may run.
        var tuple = _Tuple;
        if (tuple != null)
          Task.Run(() => { Invoke(tuple); });

        // A period of zero runs the callback once.
        if (Period == 0)
          break;

        await Task.Delay(Period);
      }

      // Avoid memory leaks; a newer loop keeps its tuple.
      if (generation == _Generation)
        _Tuple = null;
    }

    public new void Cancel()
    {
      base.Cancel();
    }

    protected override void Dispose(bool disposing)
    {
      if (!_Disposed)
      {
        _Disposed = true;
        base.Dispose(disposing);

        // Avoid referencing objects that should have been garbage collected.
        _Tuple = null;
        _Callback = null;
      }
    }

    void Invoke(Tuple<TimerCallback, object> tuple)
    {
      // The caller's copy lets Dispose clear the field while this call still holds the tuple.
      tuple?.Item1?.Invoke(this, tuple.Item2);
    }
    Tuple<TimerCallback, object> _Tuple;
    TimerCallback _Callback;
    bool _Disposed = false;
    int _Generation;
  }

  public delegate void TimerCallback(object sender, object state);
}
