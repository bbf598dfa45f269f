/*
 * Defines two state enums: the stages of a command deployment and a subscription's level of
 * activity.
 */
namespace JALMENIA.Remoting
{
    public enum CommandDeploymentStatus { Activating, Requested, Initializing, Available, Issued, Relaying, Expired, Unavailable }

    public enum CommandSubscriptionstatus { Inactive, ObservableOnly, Active }
}
