/*
 * Callback signature taking an event type, two integers and an id.
 */
using AlraLio;

namespace AlraLio
{
    public delegate void DelRefreshFormBinMonitorEventHandler(Filter.EnumEvent event_type, int nb1, int nb2, int id);
}
