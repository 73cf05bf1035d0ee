/*
 * Keeps an in-memory list of the user's access keys, loaded from the cache database, and answers
 * role and access questions from it. LoadAccessKeys fills that list and sets the
 * EvvimexAdministrator flag and key, the highest-ranked AccessKey and HasSchedulerAccess. The
 * AccessKeys getter calls LoadAccessKeys only when the list field is null. Each IsRole property
 * searches the list for an unexpired key of one role, limited to the active property's network
 * when there is one, and the comparison methods combine those results. CanAccess and
 * GetHighestKeyForNetwork pick a key for a property or a network, and the latter also stores it in
 * the static AccessKey. ImportAccessKey writes a key read from a file into the cache database,
 * raises SecurityContextChanged and then reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Shared.Security;
using AccessKey = Zenvatec.TapWatch.Databases.DataEntities.AccessKey;
using AccessKeyProperty = Zenvatec.TapWatch.Databases.DataEntities.AccessKeyProperty;

namespace Zenvatec.Security
{
	public static class SecurityClient
	{
        /// <summary>
        /// Holds the highest-ranked key. It is replaced by LoadAccessKeys and again by every
        /// GetHighestKeyForNetwork call, so its value depends on which of those ran last.
        /// </summary>
        static public Zenvatec.TapWatch.Shared.Security.AccessKey AccessKey;

		/// <summary>
		/// Most role checks and CanAccess read keys through this getter. The field starts as an
		/// empty list rather than null, and LoadAccessKeys replaces it only when the cache holds
		/// keys.
		/// </summary>
		static public List<AccessKey> AccessKeys
		{
			get
			{
                if (accessKeys == null)
                {
                    LoadAccessKeys();
                }

				return accessKeys;
			}
		}

        static private List<AccessKey> accessKeys = new List<AccessKey>();

        /// <summary>
        /// Rebuilds the key cache, the EvvimexAdministrator flag and key, AccessKey (the highest-ranked
        /// key) and HasSchedulerAccess from the cache database. It then asks the main form, if
        /// there is one, to update its scheduler button.
        /// </summary>
        static public void LoadAccessKeys()
        {
            Utility.TraceInformation("LoadAccessKeys() entering.");
                
            IsRoleEvvimexAdministrator = false;
            EvvimexAdministratorAccessKey = null;
            using (var dataContext = Context.GetCacheDataContext())
            {
                // When the cache holds no keys, nothing below runs. AccessKey, HasSchedulerAccess
                // and the cached list all keep their earlier values; only the EvvimexAdministrator
                // flag and key were reset above.
                if (dataContext.AccessKeys.Any())
                {
                    // The list first takes the raw rows. It is then cleared and refilled with the
                    // copies built below, so when this method ends it holds only copies with their
                    // property rows attached.
                    accessKeys = dataContext.AccessKeys.ToList();

                    var returnKeys = new List<AccessKey>();
                    // This loop sees every cached key before the system-key and expiry filter. An
                    // expired key, or one from another system key, can therefore still set the
                    // EvvimexAdministrator flag.
                    var keys = dataContext.AccessKeys.ToList();
                    // Detect if EvvimexAdministrator role exists.
                    foreach (var key in keys)
                    {
                        var role = Role.GetRole(key.Role);
                        // The loop stops at the first key in cache order whose role ranks at or
                        // above EvvimexAdministrator, and that key becomes
                        // EvvimexAdministratorAccessKey.
                        if (role.Rank >= Role.EvvimexAdministrator.Rank)
                        {
                            IsRoleEvvimexAdministrator = true;
                            EvvimexAdministratorAccessKey = key;
                            break;
                        }
                    }

                    // An EvvimexAdministrator or higher key found above makes this filter true for
                    // every row, so expired keys and keys from other system keys are loaded too.
                    // The flag must be set before this query runs.
                    keys = dataContext.AccessKeys.Where(a => (a.SystemKey.Equals(SystemKeyId) && !(a.Expires.HasValue && a.Expires < DateTime.UtcNow)) || IsRoleEvvimexAdministrator).ToList();
                    foreach (var key in keys)
                    {
                        // Each copy gets a fresh property set, filled with copies of the
                        // AccessKeyProperties rows whose AccessKeyID matches this key. That is one
                        // query per key.
                        var shallowKey = key.ShallowCopy();
                        shallowKey.AccessKeyProperties = new System.Data.Linq.EntitySet<AccessKeyProperty>();
                        foreach (var P in dataContext.AccessKeyProperties.Where(a => a.AccessKeyID.Equals(key.ID)))
                        {
                            var shallowProperty = P.ShallowCopy();
                            shallowKey.AccessKeyProperties.Add(shallowProperty);
                        }
                        returnKeys.Add(shallowKey);
                    }

                    accessKeys.Clear();
                    foreach (var key in returnKeys)
                    {
                        accessKeys.Add(key);
                    }


                    // Set the highest priveliged user and Role information
                    AccessKey = new Zenvatec.TapWatch.Shared.Security.AccessKey();
                    // The search starts at ViewOnly and uses a strict comparison. A key replaces
                    // it only when its role ranks above ViewOnly. If none does, accessKey stays
                    // the empty new AccessKey and AccessKey wraps that.
                    var role1 = Role.ViewOnly;
                    var accessKey = new AccessKey();
                    HasSchedulerAccess = false;

                    foreach (var loopKey in accessKeys)
                    {
                        // A key with no role can neither become the highest key nor grant
                        // scheduler access.
                        if (string.IsNullOrEmpty(loopKey.Role)) continue;

                        var role = Role.GetRole(loopKey.Role);
                        if (role.Rank > role1.Rank)
                        {
                            role1 = role;
                            accessKey = loopKey;
                        }


                        // Determine if user has acess to the scheduler
                        if(role.Rank >= Role.NetworkAdministrator.Rank || role == Role.ViewOnly)
                            HasSchedulerAccess = true;
                    }

                    AccessKey = new Zenvatec.TapWatch.Shared.Security.AccessKey(accessKey);
                    Utility.TraceInformation("Highest Role:" + AccessKey.Role.Name + "; Name:" + accessKey.FullName + "; RBC:" + accessKey.CompanyName + "; HasSchedulerAccess:" + HasSchedulerAccess);

                    // toggle schedule button
                    if (Context.MainForm != null)
                        Context.MainForm.CheckIfSchedulerDisabled();
                }
                ((System.Data.Linq.DataContext)dataContext).Connection.Close();
            }
        }


        /// <summary>
        /// Set only by LoadAccessKeys and keeps its value between loads.
        /// </summary>
        static public bool HasSchedulerAccess { get; private set; }
        /// <summary>
        /// True when none of the six role checks holds. Each of those checks runs its own search of
        /// the list.
        /// </summary>
        static public bool IsRoleNone { get { return !IsRoleFieldTechnician && !IsRoleGlobalAdministrator && !IsRoleEvvimexAdministrator && !IsRoleNetworkAdministrator && !IsRoleTakeover && !IsRoleViewOnly; } }
        /// <summary>
        /// Written as a side effect of every read of IsRoleGlobalAdministrator. ImportAccessKey
        /// reads it right after that check.
        /// </summary>
        static private Zenvatec.TapWatch.Databases.DataEntities.AccessKey GlobalAdministratorAccessKey;

		/// <summary>
		/// Unlike the lower role checks, this one ignores the active property's network and accepts
		/// a GlobalAdministrator key for any network. An exception shows a message box unless the
		/// main form is in the scheduler, and the result is false.
		/// </summary>
		static public bool IsRoleGlobalAdministrator
		{
			get
			{
                var returnValue = false;
				try
				{
				GlobalAdministratorAccessKey = AccessKeys.Where(k => k.Role != null && k.Role == Role.GlobalAdministrator.Code &&
                                                   (!k.Expires.HasValue || k.Expires.Value > DateTime.UtcNow)).FirstOrDefault();
                if (GlobalAdministratorAccessKey != null) returnValue = true;
				}catch(Exception ex)
				{if(!Context.MainForm.InScheduler) TopMostMessageBox.Show(ex.Message);}

                return returnValue;
			}
		}


        static private Zenvatec.TapWatch.Databases.DataEntities.AccessKey EvvimexAdministratorAccessKey;
        /// <summary>
        /// Set only by LoadAccessKeys, from a rank test over all cached rows. Reading it does no
        /// expiry or network check.
        /// </summary>
        static private bool isRoleEvvimexAdministrator = false;
        static public bool IsRoleEvvimexAdministrator
        {
            get
            {
                return isRoleEvvimexAdministrator;
            }
            private set
            {
                isRoleEvvimexAdministrator = value;
            }
        }

        /// <summary>
        /// When an active property with a network key is set, only FieldTechnician keys for that
        /// network count. Otherwise any unexpired FieldTechnician key counts. For example, with
        /// active network N, a key for network M returns false.
        /// </summary>
        static public bool IsRoleFieldTechnician
		{
			get
			{
                var returnValue = false;                
                try
                {
                    AccessKey key;
                    key = null;
                    if (Context.ActiveProperty != null && !Context.ActiveProperty.NetworkKey.IsNullOrEmpty())
                        key = AccessKeys.Where(k => k.NetworkKey == Context.ActiveProperty.NetworkKey && k.Role != null && k.Role == Role.FieldTechnician.Code &&
                                                   (!k.Expires.HasValue || k.Expires.Value > DateTime.UtcNow)).FirstOrDefault();
                    else key = AccessKeys.Where(k => k.Role != null && k.Role == Role.FieldTechnician.Code &&
                                                   (!k.Expires.HasValue  ||k.Expires.Value > DateTime.UtcNow)).FirstOrDefault();

                    if(key != null)	returnValue = true;		
                }catch(Exception ex)
				{if(!Context.MainForm.InScheduler) TopMostMessageBox.Show(ex.Message);}

                return returnValue;
			}
		}


        /// <summary>
        /// Same network scoping as IsRoleFieldTechnician, applied to NetworkAdministrator keys.
        /// Errors are shown unless in the scheduler, and they yield false.
        /// </summary>
        static public bool IsRoleNetworkAdministrator
		{
			get
			{
                var returnValue = false;
                try
                {
                    AccessKey key;
                    key = null;
                    if (Context.ActiveProperty != null && !Context.ActiveProperty.NetworkKey.IsNullOrEmpty())
                        key = AccessKeys.Where(k => k.NetworkKey == Context.ActiveProperty.NetworkKey && k.Role != null && k.Role == Role.NetworkAdministrator.Code &&
                                                   (!k.Expires.HasValue || k.Expires.Value > DateTime.UtcNow)).FirstOrDefault();
                    else key = AccessKeys.Where(k => k.Role != null && k.Role == Role.NetworkAdministrator.Code &&
                                          (!k.Expires.HasValue || k.Expires.Value > DateTime.UtcNow)).FirstOrDefault();


                    if(key != null)	returnValue = true;		
                }catch(Exception ex)
				{if(!Context.MainForm.InScheduler) TopMostMessageBox.Show(ex.Message);}

                return returnValue;
			}
		}


        static public bool IsAllowIpConnect
        {
            get
            {
                // EvvimexAdministrator and GlobalAdministrator users may always connect over IP. Below
                // them, only an unexpired NetworkAdministrator key with AllowIpConnect set grants
                // it, and a null flag counts as false.
                if (IsGreaterThanOrEquals(Role.EvvimexAdministrator))
                    return true;  // EVVIMEX, Global admin can ipConnect

                var returnValue = false;
                try
                {
                    AccessKey key;
                    key = null;
                    if (Context.ActiveProperty != null && !Context.ActiveProperty.NetworkKey.IsNullOrEmpty())
                        key = AccessKeys.Where(k => k.NetworkKey == Context.ActiveProperty.NetworkKey && k.Role != null && k.Role == Role.NetworkAdministrator.Code &&
                                                   (!k.Expires.HasValue || k.Expires.Value > DateTime.UtcNow)).FirstOrDefault();
                    else key = AccessKeys.Where(k => k.Role != null && k.Role == Role.NetworkAdministrator.Code &&
                                                   (!k.Expires.HasValue || k.Expires.Value > DateTime.UtcNow)).FirstOrDefault();


                    // Only the first matching key is read. Another key for the same network that
                    // has the flag set is not consulted.
                    if (key != null) returnValue = key.AllowIpConnect ?? false;
                }
                catch (Exception ex)
                { if (!Context.MainForm.InScheduler) TopMostMessageBox.Show(ex.Message); }

                return returnValue;
            }
        }

        /// <summary>
        /// Same network scoping as the other role checks, applied to Takeover keys.
        /// </summary>
        static public bool IsRoleTakeover
		{
			get
			{
                var returnValue = false;
				try
				{
                    AccessKey key;
                    key = null;
                    if (Context.ActiveProperty != null && !Context.ActiveProperty.NetworkKey.IsNullOrEmpty())
                        key = AccessKeys.Where(k => k.NetworkKey == Context.ActiveProperty.NetworkKey && k.Role != null && k.Role == Role.Takeover.Code &&
                                                   (!k.Expires.HasValue || k.Expires.Value > DateTime.UtcNow)).FirstOrDefault();
                    else key = AccessKeys.Where(k => k.Role != null && k.Role == Role.Takeover.Code &&
                                                   (!k.Expires.HasValue || k.Expires.Value > DateTime.UtcNow)).FirstOrDefault();

                    if (key != null) returnValue = true;					
				}catch(Exception ex)
				{if(!Context.MainForm.InScheduler) TopMostMessageBox.Show(ex.Message);}

				return returnValue;
			}
		}

			
		/// <summary>
		/// Same network scoping as the other role checks, applied to ViewOnly keys.
		/// </summary>
		static public bool IsRoleViewOnly
		{
			get
			{
                var returnValue = false;
                try
                {
                    AccessKey key;
                    key = null;
                    if (Context.ActiveProperty != null && !Context.ActiveProperty.NetworkKey.IsNullOrEmpty())
                        key = AccessKeys.Where(k => k.NetworkKey == Context.ActiveProperty.NetworkKey && k.Role != null && k.Role == Role.ViewOnly.Code &&
                                                   (!k.Expires.HasValue || k.Expires.Value > DateTime.UtcNow)).FirstOrDefault();
                    else key = AccessKeys.Where(k => k.Role != null && k.Role == Role.ViewOnly.Code &&
                                                   (!k.Expires.HasValue || k.Expires.Value > DateTime.UtcNow)).FirstOrDefault();

                    if (key != null) returnValue = true;					
                }catch(Exception ex)
				{if(!Context.MainForm.InScheduler) TopMostMessageBox.Show(ex.Message);}

				return returnValue;
			}
		}

			
		/// <summary>
		/// Decrypted from the stored setting on every read, with the Guid setting as the key.
		/// Nothing is cached.
		/// </summary>
		static public string RdlUsername
		{
			get
			{return Utility.Encryption64.Decrypt(Zenvatec.Properties.Settings.Default.RdlUsername, Zenvatec.Properties.Settings.Default.Guid);}
			}

		/// <summary>
		/// Decrypted on every read in the same way as RdlUsername.
		/// </summary>
		static public string RdlPassword
		{
			get
			{return Utility.Encryption64.Decrypt(Zenvatec.Properties.Settings.Default.RdlPassword, Zenvatec.Properties.Settings.Default.Guid);}
		}


        /// <summary>
        /// These checks run before the EvvimexAdministrator shortcut. A null property, or one
        /// without a network key, gives false and a null accessKey even for that role.
        /// </summary>
        static public bool CanAccess(Zenvatec.TapWatch.Databases.DataEntities.Property property, out Zenvatec.TapWatch.Databases.DataEntities.AccessKey accessKey)
        {
            accessKey = null;
            if (property == null) return false;
            if (!property.NetworkKey.HasValue) return false;
            return CanAccess(property.ID, property.NetworkKey, out accessKey);
        }

        /// <summary>
        /// Same guards as the other overload, but the matched key is discarded and only the yes or
        /// no is returned.
        /// </summary>
        static public bool CanAccess(Guid? propertyId, Guid? networkKey)
        {
            Zenvatec.TapWatch.Databases.DataEntities.AccessKey accessKey = null;
            if (!propertyId.HasValue) return false;
            if (!networkKey.HasValue) return false;
            return CanAccess(propertyId, networkKey, out accessKey);
        }

        static public bool CanAccess(Guid? propertyId, Guid? networkKey, out Zenvatec.TapWatch.Databases.DataEntities.AccessKey accessKey)
        {
            // An EvvimexAdministrator user is granted every property without checking propertyId or
            // networkKey, and gets back the key found in LoadAccessKeys.
            if (IsRoleEvvimexAdministrator)
            {
                accessKey = EvvimexAdministratorAccessKey;
                return true;
            }

            accessKey = null;
            if (!propertyId.HasValue) return false;
            if (!networkKey.HasValue) return false;
            // Keys are tried in list order and the first match wins. A key on the network with no
            // property rows grants every property there. For example, with key A (network N,
            // property P1) and key B (network N, no properties), a request for P2 fails on A and
            // is granted by B.
            foreach (var key in AccessKeys)
            {
                if (key.NetworkKey == networkKey && key.AccessKeyProperties.Count() == 0)
                {
                    accessKey = key;
                    return true;
                }

                if (key.NetworkKey == networkKey && key.AccessKeyProperties.Count() > 0)
                {
                    foreach (var property in key.AccessKeyProperties)
                    {
                        if (property.PropertyID == propertyId)
                        {
                            accessKey = key;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the key in the cached list by calling the list overload.
        /// </summary>
        static public Zenvatec.TapWatch.Shared.Security.AccessKey GetHighestKeyForNetwork(NetworkKey networkKey, TapWatchDataContext dataContext)
        {
            return GetHighestKeyForNetwork(networkKey, AccessKeys);
        }

        /// <summary>
        /// Fetched once through SystemKey.GetSystemKey and kept. Guid.Empty serves as "not fetched
        /// yet", so an empty ID is fetched again on the next read.
        /// </summary>
        static public Guid SystemKeyId
        {
            get
            {
                if (_systemKeyid.IsEmpty())
                    _systemKeyid = SystemKey.GetSystemKey().ID;
                return _systemKeyid;
            }
        }
        static private Guid _systemKeyid = Guid.Empty;
        /// <summary>
        /// Reads the field directly rather than the AccessKeys property, so it never triggers a
        /// load. A key expiring exactly now still counts here, because the test is &gt;=.
        /// </summary>
        static public List<AccessKey> GetKeysForNetwork(NetworkKey networkKey)
        {

            if (networkKey == null) return new List<AccessKey>();

            // Execute the query 
            return accessKeys.Where(k => k.SystemKey == SecurityClient.SystemKeyId && 
                                        k.NetworkKey == networkKey.ID &&
                                       (!k.Expires.HasValue || k.Expires.Value >= DateTime.UtcNow) ).ToList();
        }


        /// <summary>
        /// Checks roles from highest to lowest: GlobalAdministrator, then EvvimexAdministrator,
        /// NetworkAdministrator, FieldTechnician and ViewOnly. The first role that has an unexpired
        /// key matching this network and the system key wins. Takeover keys are never picked. The
        /// result is also stored in the static AccessKey, which becomes null when there is no
        /// match.
        /// </summary>
        static public Zenvatec.TapWatch.Shared.Security.AccessKey GetHighestKeyForNetwork(NetworkKey networkKey, List<AccessKey> accessKeys)
        {
            // The reset makes each call start over, so a key from an earlier network cannot carry
            // over.
            AccessKey = null;
            // All five searches use this one instant, so a key cannot expire between them.
            var utcNow = DateTime.UtcNow;
            // Set correct AccessKey.  This first searches for exact matches of network, role, and system keys.
            var globalKey = accessKeys.Where(k => k.SystemKey == SecurityClient.SystemKeyId &&
                                                      k.NetworkKey == networkKey.ID &&
                                                      (!k.Expires.HasValue || k.Expires.Value >= utcNow) &&
                                                      k.Role == Role.GlobalAdministrator.Code).FirstOrDefault();
            // Each later block fills AccessKey only while it is still null, so the first role
            // found in this order wins. For example, a network with both a NetworkAdministrator
            // key and a ViewOnly key yields the NetworkAdministrator key.
            if (AccessKey == null && globalKey != null)
            {
                AccessKey = new Zenvatec.TapWatch.Shared.Security.AccessKey(globalKey);
            }

            var evvimexAdministratorKey = accessKeys.Where(k => k.SystemKey == SecurityClient.SystemKeyId &&
                                                                k.NetworkKey == networkKey.ID &&
                                                                (!k.Expires.HasValue || k.Expires.Value >= utcNow) &&
                                                                k.Role == Role.EvvimexAdministrator.Code).FirstOrDefault();
            if (AccessKey == null && evvimexAdministratorKey != null)
            {
                AccessKey = new Zenvatec.TapWatch.Shared.Security.AccessKey(evvimexAdministratorKey);
            }

            var networkAdmin = accessKeys.Where(k => k.SystemKey == SecurityClient.SystemKeyId &&
                                                         k.NetworkKey == networkKey.ID &&
                                                         (!k.Expires.HasValue || k.Expires.Value >= utcNow) &&
                                                         k.Role == Role.NetworkAdministrator.Code).FirstOrDefault();
            if (AccessKey == null && networkAdmin != null)
            {
                AccessKey = new Zenvatec.TapWatch.Shared.Security.AccessKey(networkAdmin);
            }

            var fieldTechniciankey = accessKeys.Where(k => k.SystemKey == SecurityClient.SystemKeyId &&
                                                               k.NetworkKey == networkKey.ID &&
                                                               (!k.Expires.HasValue || k.Expires.Value >= utcNow) &&
                                                                k.Role == Role.FieldTechnician.Code).FirstOrDefault();
            if (AccessKey == null && fieldTechniciankey != null)
            {
                AccessKey = new Zenvatec.TapWatch.Shared.Security.AccessKey(fieldTechniciankey);
            }

            var viewOnlyKey = accessKeys.Where(k => k.SystemKey == SecurityClient.SystemKeyId &&
                                                      k.NetworkKey == networkKey.ID &&
                                                      (!k.Expires.HasValue || k.Expires.Value >= utcNow) &&
                                                      k.Role == Role.ViewOnly.Code).FirstOrDefault();

            if (AccessKey == null && viewOnlyKey != null)
            {
                AccessKey = new Zenvatec.TapWatch.Shared.Security.AccessKey(viewOnlyKey);
            }

            return AccessKey;
        }

        /// <summary>
        /// Catches any exception from the lookup and returns null. The message box is shown unless
        /// the main form is in the scheduler.
        /// </summary>
        static public Zenvatec.TapWatch.Shared.Security.AccessKey GetHighestKeyForNetwork(NetworkKey networkKey)
        {
           
            Zenvatec.TapWatch.Shared.Security.AccessKey returnValue = null;
            try
            {
                // Execute the query 
                returnValue = GetHighestKeyForNetwork(networkKey, (TapWatchDataContext)null);
            }catch(Exception ex)
			{if(!Context.MainForm.InScheduler) TopMostMessageBox.Show(ex.Message);}

            return returnValue;
        }

        /// <summary>
        /// A key with FullName N and role name R gives "N, R". With no AccessKey the result is
        /// "Unknown user".
        /// </summary>
        static public string GetUsernameAndRoleName()
        {
            return (AccessKey == null || string.IsNullOrEmpty(AccessKey.FullName) ? "Unknown user" : AccessKey.FullName + ", ") + (AccessKey == null || string.IsNullOrEmpty(AccessKey.Role.Name) ? string.Empty : AccessKey.Role.Name);
        }

        static public string GetUsername(Zenvatec.TapWatch.Databases.DataEntities.TapWatchDataContext dataContext, Property property)
        {
            var returnValue = string.Empty;
            // When no key matches the network, the name comes from the first unexpired
            // EvvimexAdministrator or GlobalAdministrator key. If neither role applies, the result
            // stays empty.
            var accessKey = GetHighestKeyForNetwork(new NetworkKey(property.NetworkKey), dataContext);

            if(accessKey == null)
            {
                if(IsRoleEvvimexAdministrator)
                {
                    // Searches for the exact EvvimexAdministrator role code. The result stays
                    // empty when no such unexpired key exists.
                    var key = AccessKeys.Where(k => k.Role == Role.EvvimexAdministrator.Code &&
                                                    (!k.Expires.HasValue || k.Expires.Value > DateTime.UtcNow)).FirstOrDefault();
                    if (key != null) returnValue = key.FullName;
					 
				}else
				{
					if(IsRoleGlobalAdministrator)
					{
                        var key = AccessKeys.Where(k => k.Role == Role.GlobalAdministrator.Code &&
                                                       (!k.Expires.HasValue || k.Expires.Value > DateTime.UtcNow)).FirstOrDefault();
                        returnValue = key.FullName;
					}
				}

            }else
			{
                returnValue = accessKey.FullName;
			}

            return returnValue;
        }

        /// <summary>
        /// The file's key is either added as a network-only copy of the administrator's key, or
        /// saved in full with its properties. Both paths end by raising SecurityContextChanged and
        /// reloading the list.
        /// </summary>
        static public void ImportAccessKey(string requestFile, bool importNetworkOnly)
        {
            var accessKeyFromFile = Zenvatec.TapWatch.Shared.Security.AccessKey.Deserialize(requestFile);

            // Keys with a role of EvvimexAdministrator or higher are bound to this installation's
            // system key, whatever system key the file carried.
            if (accessKeyFromFile.Role >= Role.EvvimexAdministrator)
                accessKeyFromFile.SystemKey = new SystemKey(SystemKeyId);

            if (importNetworkOnly)
            {
                // For a network-only import, the admin's own cached key is changed in memory: it
                // gets the local system key and the EvvimexAdministrator role. A new key is then built
                // from it for the network in the file. Other users take the full import path
                // below.
                var key = (Zenvatec.TapWatch.Databases.DataEntities.AccessKey)null;
                // These assignments change the cached entity in memory only. No data context
                // submits them.
                if (IsRoleEvvimexAdministrator)
                {
                    key = EvvimexAdministratorAccessKey;
                    key.SystemKey = SystemKeyId;
                }
                else
                    if (IsRoleGlobalAdministrator)
                    {
                        key = GlobalAdministratorAccessKey;
                        key.SystemKey = SystemKeyId;
                    }


                // When neither administrator role applies, key stays null and the full import
                // below runs instead.
                if (key != null)
                {
                    key.Role = TapWatch.Shared.Security.Role.EvvimexAdministrator.Code;
                    // Save key to database.
                    var keyDataContext = Context.GetCacheDataContext();
                    try
                    {
                        // If a key with the same network and role already exists, the method
                        // returns at once. The finally block still disposes the context, but no
                        // event is raised and nothing is reloaded.
                        var oldKey = AccessKeys.Where(ak => ak.NetworkKey == accessKeyFromFile.NetworkKey.ID && ak.Role == key.Role).FirstOrDefault();
                        if (oldKey != null) return;

                        var networkOnlyKey = new AccessKey();
                        // The network-only key carries no expiry and no property rows. Under
                        // CanAccess it therefore grants every property on its network.
                        networkOnlyKey.ID = Guid.NewGuid();
                        networkOnlyKey.SystemKey = key.SystemKey;
                        networkOnlyKey.FullName = key.FullName;
                        networkOnlyKey.CompanyName = accessKeyFromFile.Company;
                        networkOnlyKey.AllowIpConnect = accessKeyFromFile.AllowIpConnect;
                        if (accessKeyFromFile.NetworkKey != null)
                            networkOnlyKey.NetworkKey = accessKeyFromFile.NetworkKey.ID;
                        networkOnlyKey.Role = key.Role;

                        keyDataContext.AccessKeys.InsertOnSubmit(networkOnlyKey);

                        keyDataContext.SubmitChanges();

                        // Handlers run before LoadAccessKeys below, so the cached list they read
                        // still holds the earlier keys.
                        RaiseSecurityContextChanged();
                        ((System.Data.Linq.DataContext)keyDataContext).Connection.Close();
                    }
                    finally
                    {
                        if (keyDataContext != null)
                            keyDataContext.Dispose();
                    }
                    LoadAccessKeys();
                    return;
                }
            }

            // Save key to database.
            var dataContext = Context.GetCacheDataContext();
            try
            {
                // Only expired rows with the same network and role are removed. Unexpired ones
                // stay alongside the new key.
                var keys = from ak in dataContext.AccessKeys
                            where 
                                (ak.Expires.HasValue && ak.Expires <= DateTime.Now) &&
                                ak.NetworkKey == accessKeyFromFile.NetworkKey.ID &&
                                ak.Role == accessKeyFromFile.Role.Code
                            select ak;
                dataContext.AccessKeys.DeleteAllOnSubmit(keys);

                var newKey = new AccessKey();

                // Takes the file's system key, which was replaced with the local one above for
                // EvvimexAdministrator and higher roles.
                newKey.SystemKey = accessKeyFromFile.SystemKey.ID;
                newKey.FullName = accessKeyFromFile.FullName;
                newKey.AllowIpConnect = accessKeyFromFile.AllowIpConnect;
                newKey.CompanyName = accessKeyFromFile.Company;
                newKey.Expires = accessKeyFromFile.Expires;
                if(accessKeyFromFile.NetworkKey != null)
                {
                    newKey.NetworkKey = accessKeyFromFile.NetworkKey.ID;
                }
                newKey.Role = accessKeyFromFile.Role.Code;

                dataContext.AccessKeys.InsertOnSubmit(newKey);
                // Property rows are queued in name order, one row for each property listed in the
                // file.
                foreach (var p  in accessKeyFromFile.Properties.OrderBy(p => p.Name))
                {
                    AccessKeyProperty property = new AccessKeyProperty();
						
                    // The property rows take newKey.ID, which was assigned when newKey was
                    // created above.
                    property.AccessKeyID = newKey.ID;
                    property.PropertyID = p.ID;
                    property.PropertyName = p.Name;

                    dataContext.AccessKeyProperties.InsertOnSubmit(property);
                }

                // One submit writes the deletions, the new key and its property rows together.
                dataContext.SubmitChanges();

                RaiseSecurityContextChanged();
                ((System.Data.Linq.DataContext)dataContext).Connection.Close();
            }
            finally
            {
                if (dataContext != null)
                    dataContext.Dispose();
            }
            LoadAccessKeys();
        }


        /// <summary>
        /// Without a usable property, this falls back to the global check. Otherwise it compares
        /// the key CanAccess picks for that property, which is the first match and not necessarily
        /// the highest. For example, an EvvimexAdministrator user is compared using
        /// EvvimexAdministratorAccessKey.
        /// </summary>
        public static bool IsGreaterThan(Role role, Zenvatec.TapWatch.Databases.DataEntities.Property property)
        {
            if (property == null || property.ID.IsEmpty() || property.NetworkKey.IsNullOrEmpty()) return IsGreaterThan(role);

            Zenvatec.TapWatch.Databases.DataEntities.AccessKey accessKey;
            if (!CanAccess(property.ID, property.NetworkKey, out accessKey)) return false;
            return Role.GetRole(accessKey.Role).Rank > role.Rank;
        }

        /// <summary>
        /// True only when the user holds an unexpired key of a strictly higher role. The roles
        /// rank, from low to high: Takeover, ViewOnly, FieldTechnician, NetworkAdministrator,
        /// EvvimexAdministrator, GlobalAdministrator. Nothing ranks above GlobalAdministrator.
        /// </summary>
        public static bool IsGreaterThan(Role role)
        {
            // Each branch reads several role properties, and each read is a fresh search of the
            // list.
            if (role == Role.Takeover && (IsRoleGlobalAdministrator || IsRoleEvvimexAdministrator || IsRoleNetworkAdministrator || IsRoleFieldTechnician || IsRoleViewOnly))
            {
                return true;
            }

            if (role == Role.ViewOnly && (IsRoleGlobalAdministrator || IsRoleEvvimexAdministrator || IsRoleNetworkAdministrator || IsRoleFieldTechnician))
            {
                return true;
            }

            if (role == Role.FieldTechnician && (IsRoleGlobalAdministrator || IsRoleEvvimexAdministrator || IsRoleNetworkAdministrator))
            {
                return true;
            }

            if (role == Role.NetworkAdministrator && (IsRoleGlobalAdministrator || IsRoleEvvimexAdministrator))
            {
                return true;
            }

            if (role == Role.EvvimexAdministrator && (IsRoleGlobalAdministrator))
            {
                return true;
            }

            if (role == Role.GlobalAdministrator)
            {
                return false;
            }

            return false;
        }



        /// <summary>
        /// Like IsGreaterThan, but a key of the same role also counts. For example, a user holding
        /// only a NetworkAdministrator key gets true for NetworkAdministrator and false for
        /// EvvimexAdministrator.
        /// </summary>
        public static bool IsGreaterThanOrEquals(Role role)
        {
            if (role == Role.Takeover && (IsRoleGlobalAdministrator || IsRoleEvvimexAdministrator || IsRoleNetworkAdministrator || IsRoleFieldTechnician || IsRoleViewOnly ||
                IsRoleTakeover))
            {
                return true;
            }

            if (role == Role.ViewOnly && (IsRoleGlobalAdministrator || IsRoleEvvimexAdministrator || IsRoleNetworkAdministrator || IsRoleFieldTechnician || IsRoleViewOnly ))
            {
                return true;
            }

            if (role == Role.FieldTechnician && (IsRoleGlobalAdministrator || IsRoleEvvimexAdministrator || IsRoleNetworkAdministrator || IsRoleFieldTechnician))
            {
                return true;
            }

            if (role == Role.NetworkAdministrator && (IsRoleGlobalAdministrator || IsRoleEvvimexAdministrator || IsRoleNetworkAdministrator))
            {
                return true;
            }

            if (role == Role.EvvimexAdministrator && (IsRoleGlobalAdministrator || IsRoleEvvimexAdministrator))
            {
                return true;
            }

            if (role == Role.GlobalAdministrator && (IsRoleGlobalAdministrator))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the user holds any key of a lower role, even if they also hold a higher one.
        /// For example, a user with GlobalAdministrator and ViewOnly keys gets true for
        /// FieldTechnician.
        /// </summary>
        public static bool IsLessThan(Role role)
        {
            if (role == Role.GlobalAdministrator && (IsRoleEvvimexAdministrator || IsRoleNetworkAdministrator || IsRoleFieldTechnician || IsRoleViewOnly ||
                IsRoleTakeover))
            {
                return true;
            }

            if (role == Role.EvvimexAdministrator && (IsRoleNetworkAdministrator || IsRoleFieldTechnician || IsRoleViewOnly ||
                IsRoleTakeover))
            {
                return true;
            }

            if (role == Role.NetworkAdministrator && (IsRoleFieldTechnician || IsRoleViewOnly || IsRoleTakeover))
            {
                return true;
            }

            if (role == Role.FieldTechnician && (IsRoleViewOnly || IsRoleTakeover))
            {
                return true;
            }

            if (role == Role.ViewOnly && ( IsRoleTakeover))
            {
                return true;
            }

            if (role == Role.Takeover)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the user holds a key of the given role or of any lower role. For example, a
        /// user holding only a ViewOnly key gets true for ViewOnly and every role above it, and
        /// false for Takeover.
        /// </summary>
        public static bool IsLessThanOrEquals(Role role)
        {
            if (role == Role.GlobalAdministrator && (IsRoleGlobalAdministrator || IsRoleEvvimexAdministrator || IsRoleNetworkAdministrator || IsRoleFieldTechnician || IsRoleViewOnly ||
                IsRoleTakeover))
            {
                return true;
            }

            if (role == Role.EvvimexAdministrator && (IsRoleEvvimexAdministrator || IsRoleNetworkAdministrator || IsRoleFieldTechnician || IsRoleViewOnly ||
                IsRoleTakeover))
            {
                return true;
            }

            if (role == Role.NetworkAdministrator && (IsRoleNetworkAdministrator ||IsRoleFieldTechnician || IsRoleViewOnly ||
                IsRoleTakeover))
            {
                return true;
            }

            if (role == Role.FieldTechnician && (IsRoleFieldTechnician || IsRoleViewOnly ||
                IsRoleTakeover))
            {
                return true;
            }

            if (role == Role.ViewOnly && (IsRoleViewOnly || IsRoleTakeover))
            {
                return true;
            }

            if (role == Role.Takeover && (IsRoleTakeover))
            {
                return true;
            }

            return false;
        }// method: IsLessThanOrEquals


        /// <summary>
        /// Raised by ImportAccessKey after a key is saved, and before the list is reloaded.
        /// </summary>
        static public event EventHandler<EventArgs> SecurityContextChanged;
        /// <summary>
        /// The class is static, so handlers receive a null sender and empty event args.
        /// </summary>
        static public void RaiseSecurityContextChanged()
        {
            if (SecurityContextChanged != null)
                SecurityContextChanged(null, new EventArgs());
        }
    }
}
