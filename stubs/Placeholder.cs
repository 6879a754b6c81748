// Host stand-in: placeholder
