/*
 * Runs callbacks on one background thread per processor reported by Unity's SystemInfo. EnqueueJob
 * writes a job into a 255-slot ring at _nextEntryIndex, counts it and releases the semaphore once.
 * Each worker waits on the semaphore, claims the next read slot with a compare-and-swap loop, runs
 * the job and decrements the count, which both caps the ring and backs IsAllJobDone.
 * CreateInstance or Instance must run before the static EnqueueJob and IsAllJobDone, which read
 * _instance directly.
 */
using System.Threading;
using UnityEngine;

namespace Engine.Threading
{
	public class ThreadPool
	{
		static ThreadPool _instance;

		Thread[] _threads;
		Semaphore _semaphore;
		Job[] _jobs;
		int _jobCount, _nextEntryIndex, _currentJobIndex;

		private ThreadPool()
		{
			int processorCount = SystemInfo.processorCount;
			// Also the semaphore's maximum count, so the full check at enqueue keeps Release from
			// going past it.
			int jobSize        = 255;

			_threads          = new Thread[processorCount];
			_jobs             = new Job[jobSize];
			_jobCount         = 0;
			_nextEntryIndex   = 0;
			_currentJobIndex  = 0;

			_semaphore = new Semaphore(0, jobSize);

			for (int i = 0; i < processorCount; i++)
			{
				// These threads loop forever as background threads, so they do not keep the
				// process alive.
				_threads[i] = new Thread(Run);
				_threads[i].IsBackground = true;
				_threads[i].Start();
			}
		}

		public static void CreateInstance()
		{
			if (_instance == null)
			{
				_instance = new ThreadPool();
			}
		}

		public static ThreadPool Instance
		{
			get
			{
				CreateInstance();
				return _instance;
			}
		}

		public static void EnqueueJob(WaitCallback job, object args)
		{
			_instance.EnqueueJobInternal(job, args);
		}

		/// <summary>
		/// The count drops only after a job has run, so true shows once all queued jobs have
		/// finished.
		/// </summary>
		public static bool IsAllJobDone
		{
			get { return _instance._jobCount == 0; }
		}

		void EnqueueJobInternal(WaitCallback callback, object args)
		{
			// A full ring drops the job with an error instead of waiting for a slot.
			if(_jobCount == _jobs.Length)
			{
				Debug.LogError("ジョブ数が最大を超えているので、同期を待つか数を減らしてください");
				return;
			}

			_jobs[_nextEntryIndex++] = new Job(callback, args);

			// Wraps the write index: after slot 254 is filled, the next job goes to slot 0.
			if(_nextEntryIndex == _jobs.Length)
			{
				_nextEntryIndex = 0;
			}

			// The count rises before the semaphore is released, so no worker can decrement it for
			// this job before it has been counted.
			Interlocked.Increment(ref _jobCount);
			_semaphore.Release();
		}

		/// <summary>
		/// Claims one read slot. It reads the index, computes the next one with wraparound and
		/// publishes it only if no other worker moved the index meanwhile, retrying otherwise; the
		/// slot read before the swap is returned.
		/// </summary>
		int GetJobIndexSafe()
		{
			int curIndex;
			int nextIndex;

			do
			{
				curIndex  = _currentJobIndex;
				nextIndex = curIndex + 1;

				if (nextIndex == _jobs.Length)
				{
					nextIndex = 0;
				}
			} while (Interlocked.CompareExchange(ref _currentJobIndex, nextIndex, curIndex) != curIndex);

			return curIndex;
		}

		void Run()
		{
			while (true)
			{
				// Each Release lets one wait through, so each queued job is claimed by exactly one
				// worker.
				_semaphore.WaitOne();

				int jobIndex   = GetJobIndexSafe();
				Job job        = _jobs[jobIndex];

				try
				{
					job.callback(job.args);
				}
				finally
				{
					// In finally so the count drops even when the callback throws.
					Interlocked.Decrement(ref _jobCount);
				}
			}
		}

		struct Job
		{
			public WaitCallback callback;
			public object args;

			public Job(WaitCallback c, object a)
			{
				callback = c;
				args     = a;
			}
		}
	}
}
