/*
 * Holds one pedestrian's meeting: whether it is evil, its time, place and reason, and its partner.
 * SetupMeeting records these values and, given no partner, picks a random related pedestrian that
 * is still free. It then gives that partner a non-evil copy pointing back, so both agendas
 * reference each other. CanFormMeeting reports whether this pedestrian is free and has at least
 * one free relation.
 */
using System.Collections.Generic;
using UnityEngine;
using ValsaNex;

public class PedestrianAgenda : MonoBehaviour
{
    protected PedestrianIdentity _identity;
    public PedestrianIdentity identity
    {
        get
        {
            // Looks up the PedestrianIdentity on the same object on first use and caches it.
            if (_identity == null)
            {
                _identity = gameObject.GetComponent<PedestrianIdentity>();
            }
            return _identity;
        }
    }


    public bool isEvil { get; protected set; }
    public string time { get; protected set; }
    public string place { get; protected set; }
    public string reason { get; protected set; }
    public PedestrianAgenda meetingWho { get; protected set; }
    public bool hasMeeting { get; protected set; }

    public void SetupMeeting(bool isEvil, string time, string place, string reason, PedestrianAgenda meetingWho)
    {
        this.isEvil = isEvil;
        this.time = time;
        this.place = place;
        this.reason = reason;
        this.meetingWho = meetingWho;
        // hasMeeting is set before linking and recursing, so the partner's reciprocal call sees
        // this agenda as taken. That call therefore does not call back again.
        hasMeeting = true;
        if (this.meetingWho == null)
        {
            // If no related pedestrian is free, meetingWho stays null and no partner is set up.
            LinkUpMeeting();
        }
        if (this.meetingWho != null && !this.meetingWho.hasMeeting)
            this.meetingWho.SetupMeeting(false, time, place, reason, this);
    }

    protected void LinkUpMeeting()
    {
        List<PedestrianAgenda> possibleMeetings = new List<PedestrianAgenda>();
        for (int i = 0; i < identity.relations.Count; i++)
        {
            if (!identity.relations[i].other.agenda.hasMeeting)
                possibleMeetings.Add(identity.relations[i].other.agenda);
        }
        if (possibleMeetings.Count > 0)
        {
            // Picks uniformly; the int form of Random.Range excludes the upper bound.
            meetingWho = possibleMeetings[Random.Range(0, possibleMeetings.Count)];
        }
    }

    public bool CanFormMeeting()
    {
        if (hasMeeting) return false;
        if (identity.relations.Count == 0) return false;
        for (int i = 0; i < identity.relations.Count; i++)
        {
            if (!identity.relations[i].other.agenda.hasMeeting) return true;
        }
        return false;
    }
}
