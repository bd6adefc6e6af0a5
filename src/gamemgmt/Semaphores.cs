using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace com.lantavik.gamemgmt
{
    /// <summary>
    /// Simple semaphore, which can contain either a success completed, or a completed with error.
    /// </summary>
    [Serializable]
    public class Semaphore
    {
        // If the semaphore has been completed (with or without errors)
        public bool completed = false;
        // The success state (false by default, a semaphore must raise this result in order to success)
        public bool success = false;
        // The exception raised, if semaphore has completed with error
        public Exception exception = null;
        // The identifier of the semaphore
        public string id = "none";

        // Set as completed with success
        public void SetSuccess()
        {
            completed = true;
            success = true;
        }

        // Set as completed with error, with a default exception
        public void SetError()
        {
            SetError("Semaphore '" + id + "' failed");
        }

        // Set as completed with error, with a default exception containing expected error message
        public void SetError(string errorMsg)
        {
            SetError(new Exception("Error in semaphore '" + id + "': " + errorMsg));
        }

        // Set as completed with error, with specified exception
        public void SetError(Exception e = null)
        {
            completed = true;
            success = false;
            exception = e;
        }
    }

    /// <summary>
    /// A group of semaphores. This is obtained from SemaphoreManager, and no should be directly instantiated
    /// The group is completed only when all its registered semaphores are completed
    /// </summary>
    public class SemaphoreGroup
    {
        // Whether the semaphore group is completed or not
        private bool completed = false;
        // Whether the group is completed with all its semaphores completed with success or not
        private bool success = false;
        // The list of registered semaphores
        private List<Semaphore> semaphores = new List<Semaphore>();

        public string id = "none";

        private bool checkEnabled = true;
        private float checkEnabledTime = 0;

        // Event triggered when the group gets completed (even with error)
        public UnityAction<SemaphoreGroup> onComplete;

        // Returns whether the group is completed or not
        public bool IsCompleted()
        {
            // While checking is disabled or delayed, the group reports not completed even if it
            // already finished.
            if (this.checkEnabled && Time.unscaledTime >= this.checkEnabledTime)
                return this.completed;

            return false;
        }

        // Returns the success state of the semaphore group (can be called only when the group is completed)
        public bool IsSuccess()
        {
            return this.IsCompleted() && this.success;
        }

        // Method to instantiate a new semaphore for the group
        public Semaphore AddSemaphore()
        {
            Semaphore semaphore = new Semaphore();
            semaphores.Add(semaphore);
            return semaphore;
        }

        // Adding a previously created semaphore
        public void AddSemaphore(Semaphore semaphore)
        {
            semaphores.Add(semaphore);
        }

        // Gets a list of errors raised by the registered semaphores, which are completed and not succeeded
        public Exception[] GetErrors()
        {
            List<Exception> errors = new List<Exception>();
            foreach (var sem in semaphores)
            {
                // A semaphore failed through SetError() with no argument adds a null entry.
                if (sem.completed && !sem.success)
                    errors.Add(sem.exception);
            }
            return errors.ToArray();
        }

        public void DisableCheck()
        {
            this.checkEnabled = false;
        }

        public void EnableCheck()
        {
            this.checkEnabled = true;
            this.checkEnabledTime = 0;
        }

        public void EnableCheck(float time)
        {
            this.checkEnabled = true;
            this.checkEnabledTime = Time.unscaledTime + time;
        }

        // Internally called by the semaphore manager to check the group. Avoid
        // calling this directly.
        public void DoCheck()
        {
            // The completion state is computed once; after that, semaphores added to the group are
            // never examined.
            if (!this.completed && this.checkEnabled && Time.unscaledTime >= this.checkEnabledTime)
            {
                // A group with no semaphores completes successfully on its first check.
                bool isCompleted = true;
                bool isSuccess = true;

                foreach (var sem in semaphores)
                {
                    if (!sem.completed)
                    {
                        isCompleted = false;
                        // Stops at the first pending semaphore, so success is only meaningful once
                        // all are complete.
                        break;
                    }

                    if (!sem.success)
                    {
                        isSuccess = false;
                    }
                }

                if (isCompleted)
                {
                    completed = true;
                    success = isSuccess;

                    if (completed && this.onComplete != null)
                        this.onComplete(this);
                }
            }
        }
    }

    /// <summary>
    /// The semaphore manager class used to track semaphore groups in background.
    /// </summary>
    public class SemaphoreManager : GameManagerModule
    {
        // List of registered semaphore groups to check for completion
        [NonSerialized]
        [Header("SemaphoreManager ---------------")]
        [Header("DO NOT SET -----------------------------")]
        private List<SemaphoreGroup> registeredSemaphoreGroups = new List<SemaphoreGroup>();

        // List of completed semaphore groups to be removed from the registered ones
        [NonSerialized]
        private List<SemaphoreGroup> pruneSemaphoreGroups = new List<SemaphoreGroup>();

        [HideInInspector]
        protected string moduleName = "SemaphoreManager";

        // Check registered semaphore groups on each low frequency update
        public override void GMUpdateLowFrequency()
        {
            // Check if the registered semaphore groups are completed (on a copy, as a completion
            // callback may register another group)
            foreach (var group in registeredSemaphoreGroups.ToArray())
            {
                DebugLog("Check semaphoreGroup > " + group.id);

                // IsCompleted is checked again after DoCheck so a group that just finished is
                // pruned in the same pass.
                if (!group.IsCompleted())
                {
                    group.DoCheck();
                }

                if (group.IsCompleted())
                {
                    pruneSemaphoreGroups.Add(group);
                }
            }

            // Prune registered semaphore group if they are completed
            if (pruneSemaphoreGroups.Count > 0)
            {
                // Removal is deferred to avoid modifying the list while it is being enumerated.
                foreach (var group in pruneSemaphoreGroups)
                {
                    registeredSemaphoreGroups.Remove(group);
                }
                pruneSemaphoreGroups.Clear();
            }
        }

        // Internally called to add a semaphore group in auto-update list
        public void AddSemaphoreGroup(SemaphoreGroup semaphoreGroup)
        {
            // Adding the same group twice makes it get checked twice per update.
            registeredSemaphoreGroups.Add(semaphoreGroup);
        }

        // Create a new semaphore group and add it to the auto-update list
        public SemaphoreGroup AddSemaphoreGroup()
        {
            SemaphoreGroup group = new SemaphoreGroup();
            registeredSemaphoreGroups.Add(group);
            return group;
        }
    }
}
