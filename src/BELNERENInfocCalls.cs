// The Infoc helper under its other name: it shares CMPInfocCalls' calls, enums and counters.
public class BELNERENInfocCalls : CMPInfocCalls
{
}
