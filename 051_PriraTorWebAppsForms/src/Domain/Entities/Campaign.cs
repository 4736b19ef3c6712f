/*
 * Models a campaign as event-sourced state. Each public operation checks Active or Expiry and then
 * calls Apply with an event. After construction, only the handlers registered in the constructor
 * change Id, Name, PageId, Expiry or Active. Create starts a campaign with a CampaignCreated event
 * carrying a fresh GUID; later calls open or close it and set, change or clear its expiry.
 */
using System;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Forms.Domain.Events.Campaign;

namespace PriraTor.WebApps.Forms.Domain.Entities
{
    public class Campaign : AggregateRoot<IDomainEvent>
    {
        /// <summary>
        /// Every campaign starts active here rather than through CampaignCreated, so a newly
        /// created campaign is already open.
        /// </summary>
        public Campaign() : base((Serilog.ILogger)null!)
        {
            this.Active = true;

            registerHandlers();
        }
        
        /// <summary>
        /// Chaining to this() first registers the handlers before CampaignCreated is applied to set
        /// Id, Name and PageId.
        /// </summary>
        private Campaign(Guid id, string name, string pageId)
            : this()
        {
            Apply(new CampaignCreated(id, name, pageId));
        }

        public static Campaign Create(string name, string pageId)
        {
            return new Campaign(Guid.NewGuid(),  name, pageId);
        }
        
        private void registerHandlers()
        {
            Handle<CampaignCreated>(onCampaignCreated);
            Handle<CampaignClosed>(onCampaignClosed);
            Handle<CampaignOpened>(onCampaignOpened);
            Handle<CampaignExpirySet>(onCampaignExpirySet);
            Handle<CampaignExpiryChanged>(onCampaignExpiryChanged);
            Handle<CampaignExpiryRemoved>(onCampaignExpiryRemoved);
            Handle<CampaignRenamed>(onCampaignRenamed);
        }

        private void onCampaignRenamed(CampaignRenamed e)
        {
            Name = e.Name;
        }

        private void onCampaignExpiryRemoved(CampaignExpiryRemoved a)
        {
            Expiry = null;
        }

        private void onCampaignExpiryChanged(CampaignExpiryChanged e)
        {
            Expiry = e.Expiry;
        }

        private void onCampaignExpirySet(CampaignExpirySet e)
        {
            Expiry = e.Expiry;
        }

        private void onCampaignClosed(CampaignClosed a)
        {
            Active = false;
        }

        private void onCampaignOpened(CampaignOpened a)
        {
            Active = true;
        }

        private void onCampaignCreated(CampaignCreated e)
        {
            Id = e.CampaignId;
            PageId = e.PageId;
            Name = e.Name;
        }

        /// <summary>
        /// Only an active campaign can be closed, so a second Close throws instead of repeating the
        /// event.
        /// </summary>
        public void Close()
        {
            if (!Active)
            {
                throw new InvalidOperationException("Campaign no longer active");
            }
            
            Apply(new CampaignClosed{});
        }
        
        /// <summary>
        /// The mirror of Close: only a closed campaign can be reopened.
        /// </summary>
        public void Open()
        {
            if (Active)
            {
                throw new InvalidOperationException("Campaign already open");
            }
            
            Apply(new CampaignOpened{});
        }

        /// <summary>
        /// Picks the event from the current state. With no expiry it raises CampaignExpirySet. With
        /// expiry X, Expires(X) does nothing and Expires(Y) raises CampaignExpiryChanged.
        /// </summary>
        public void Expires(DateTimeOffset expiry)
        {
            if (!Expiry.HasValue)
            {
                // Set when current campaign has no expiry
                Apply(new CampaignExpirySet(expiry));
            }
            else
            {
                if(Expiry == expiry)
                    return;// exit if dates are the same
                
                Apply(new CampaignExpiryChanged(expiry));
            }

        }

        /// <summary>
        /// Raises CampaignExpiryRemoved only when an expiry exists, so repeated calls add no
        /// events.
        /// </summary>
        public void DoesNotExpire()
        {
            if (!Expiry.HasValue)
                return; // already matching state
            
            
            Apply(new CampaignExpiryRemoved());
        }

        public DateTimeOffset? Expiry { get; private set; }

        public bool Active { get; private set; }

        public string? PageId { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// There is no guard, so every call raises CampaignRenamed, even with the current name.
        /// </summary>
        public void Rename(string name)
        {
            Apply(new CampaignRenamed(name));
        }
    }
}
